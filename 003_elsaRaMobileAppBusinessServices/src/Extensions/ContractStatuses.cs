using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.AppBusinessServices.Extensions
{
    /// <summary>
    /// Contract statuses under the names the search helpers use: a scheduled contract has been
    /// entered and not yet delivered, an active one is on hire.
    /// </summary>
    public static class ContractStatuses
    {
        public const Contract.StatusEnum Scheduled = Contract.StatusEnum.Entered;

        public const Contract.StatusEnum Active = Contract.StatusEnum.OnHire;
    }
}
