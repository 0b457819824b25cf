/*
 * The result of a service-due check for one stock item. It holds flags for the overridden,
 * message-only and checked states, plus text details about the item and its service.
 */
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ServiceDueSearchResult : ModelBase
    {
        public bool ServiceOverridden { get; set; }

        public bool MessageOnly { get; set; }

        public bool ServiceChecked { get; set; }

        /// <summary>
        /// Every string property defaults to empty rather than null, so these fields can be
        /// compared or concatenated without null checks.
        /// </summary>
        public string WarningMessage { get; set; } = string.Empty;

        public string WarningMessage2 { get; set; } = string.Empty;

        public string ItemNo { get; set; } = string.Empty;

        public string Desc { get; set; } = string.Empty;

        public string ServiceCode { get; set; } = string.Empty;

        public string ServiceTypeDescription { get; set; } = string.Empty;

        public string ServiceCountry { get; set; } = string.Empty;

        public string TestCode { get; set; } = string.Empty;

        public string DueDate { get; set; } = string.Empty;

        public string StkRecID { get; set; } = string.Empty;

        public string HireDepot { get; set; } = string.Empty;

        public string MissedService { get; set; } = string.Empty;

        public string Bay { get; set; } = string.Empty;

        public string ServicesOverriddenForNote { get; set; } = string.Empty;

        /// <summary>
        /// [Ignore] keeps AllocGroup and StkItem out of the SQLite table. They hold object
        /// references in memory only and are null unless assigned.
        /// </summary>
        [Ignore]
        public ContractPrepListItem AllocGroup { get; set; }

        [Ignore]
        public StockItem StkItem { get; set; }
    }
}
