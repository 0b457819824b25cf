/*
 * A flat set of settable inputs for a stock check: an ItemNo, an SDate to EDate range, Qty and
 * Depot, plus many booleans that mark the origin of the check and which overrides apply.
 */
using elsaRa.Mobile.CommonData.Models;
using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CheckStockMobileParameters
    {
        public string ItemNo { get; set; }
        public DateTime SDate { get; set; }
        public DateTime EDate { get; set; }
        public decimal Qty { get; set; }
        public string RecID { get; set; }
        public string Depot { get; set; }
        public string UserName { get; set; }
        public bool Allocated { get; set; }
        public bool FromHire { get; set; }
        public string AllocationContract { get; set; }
        public bool FromDepotTransfer { get; set; }
        public bool DepotTransferAllowSerRep { get; set; }
        public string LoggedInDepot { get; set; }
        /// <summary>
        /// The three UOPCanOverride flags default to false, so leaving them unset sends false.
        /// </summary>
        public bool UOPCanOverrideNoStock { get; set; }
        public bool UOPCanOverrideNoHireStock { get; set; }
        public bool UOPCanOverrideOverBooked { get; set; }
        public string UserLang { get; set; }
        public bool DepotOverride { get; set; }
        public bool FromServiceRepair { get; set; }
        public bool Loading { get; set; }
        public bool FromWorkshopJob { get; set; }
        public bool WSJAdvancedItemAvailabilityChecking { get; set; }
        /// <summary>
        /// WorksOrderType uses the nested WorksOrder.TypeEnum; if it is never set, it holds that
        /// enum's zero value.
        /// </summary>
        public WorksOrder.TypeEnum WorksOrderType { get; set; }
    }
}
