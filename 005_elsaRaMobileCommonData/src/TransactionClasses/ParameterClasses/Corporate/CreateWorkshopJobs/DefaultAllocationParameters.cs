/*
 * Carries the job item type, group code, service type code and depot for a default allocation
 * request, with no logic or defaults.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs
{
    /// <summary>
    /// Used for corporate.update.defaultallocation
    /// </summary>
    public class DefaultAllocationParameters
    {
        public WorksOrderItem.TypeEnum JobItemType { get; set; }
        public string GrpCode { get; set; }
        public string ServiceTypeCode { get; set; }
        public string Depot { get; set; }
    }
}
