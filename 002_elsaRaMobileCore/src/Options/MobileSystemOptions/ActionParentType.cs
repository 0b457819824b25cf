using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.Core.Options.MobileSystemOptions
{
    /// <summary>
    /// What a mobile action sent from a proof of delivery belongs to, numbered as the server's
    /// parent types; a delivery's own action belongs to the delivery.
    /// </summary>
    public enum ActionParentType
    {
        Contract = ParentType.Contract,
        Workshop = ParentType.WorkshopJob,
        Order = ParentType.SalesOrder,
        POD = ParentType.Delivery
    }
}
