using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
using Newtonsoft.Json;
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Stock item table of the corporate edition. Its supplier recalls are kept in their own
    /// table and attached after loading.
    /// </summary>
    public class StockItemCorporate : StockItem
    {
        public string CustItemNo { get; set; }
        public string SubGroupDescription { get; set; }
        public string Location { get; set; }
        public decimal QtyOnHire { get; set; }
        public decimal QtyInRepair { get; set; }
        public int OHStatus { get; set; }
        public bool OnSiteServRep { get; set; }
        public int ShortageChkExempt { get; set; }
        public bool DoesStockDepotExistForLoggedInDepot { get; set; }
        public string Test3 { get; set; }
        public string FinalInspectionTestCode { get; set; }
        public string FinalInspectionTestName { get; set; }

        /// <summary>
        /// Set from the approved-parts check while an item is being added; not stored.
        /// </summary>
        [Ignore]
        public bool IsNotApprovedSparePart { get; set; }

        /// <summary>
        /// An item whose status is Disassembled has been broken up into its parts.
        /// </summary>
        [Ignore, JsonIgnore]
        public bool IsDisassembledItem => StatusCode == (int)StockItemEnums.CorporateItemStatus.Disassembled;

        [Ignore]
        public List<SupplierRecallDTO> SupplierRecalls { get; set; }
    }
}
