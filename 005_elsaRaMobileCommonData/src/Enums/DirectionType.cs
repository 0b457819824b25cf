namespace elsaRa.Mobile.CommonData.Enums
{
    /// <summary>
    /// Which way a document sent with ParameterType.Direction travels; images taken on the device
    /// go to the office.
    /// </summary>
    public enum DirectionType
    {
        ToOffice
    }
}
