/*
 * Stock check outcome for one item. It gives availability, status both as enum and as text, hire
 * contract and current depot.
 */
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class CheckStockMobileResult
    {
        public bool StockAvailable { get; set; }

        public StockItemEnums.CorporateItemStatus StockStatus { get; set; }

        /// <summary>
        /// The int result and CheckStockResultEnum are separate properties, and nothing in this
        /// class keeps them in step.
        /// </summary>
        public int CheckStockResult { get; set; }

        public CheckStockEnums.CheckStockResult CheckStockResultEnum { get; set; }

        public string StockStatusString { get; set; }

        public decimal StockVStatus { get; set; }

        public string StockVStatusString { get; set; }

        public bool ItemAvailableForOnSiteServRep { get; set; }

        public string OnHireContNo { get; set; }

        public string CurrDepot { get; set; }
    }
}
