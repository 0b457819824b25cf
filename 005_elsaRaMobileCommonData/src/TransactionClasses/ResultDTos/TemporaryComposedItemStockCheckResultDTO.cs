/*
 * Returns a ResultCode from TemporaryComposedStockCheckResult.Result, together with the item's
 * number, description, group code and Unique flag.
 */
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class TemporaryComposedItemStockCheckResultDTO
    {
        public TemporaryComposedStockCheckResult.Result ResultCode { get; set; }

        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public string GroupCode { get; set; }

        public bool Unique { get; set; }
    }
}
