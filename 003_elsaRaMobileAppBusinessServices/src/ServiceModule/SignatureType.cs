namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
    /// <summary>
    /// The kind of session a photo is saved under (ParameterType.SessionType); book-in photos
    /// belong to a service or repair.
    /// </summary>
    public enum SignatureType
    {
        ServiceOrRepair
    }
}
