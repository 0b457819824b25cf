namespace elsaRa.Mobile.CommonData.Enums
{
    /// <summary>
    /// RouteHeaderStatus is declared in RouteHeaderEnums.RouteHeaderStatus.cs (Pending 0, Complete 40), the values
    /// the code reads.
    /// </summary>
    public partial class RouteHeaderEnums
    {

    }

}
