/*
 * Links ItemNo to UnderLyingItemNo with a decimal quantity and a Disassembled flag.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class StockComposition : ModelBase
    {
        #region Properties

        public string ItemNo { get; set; }
        public string UnderLyingItemNo { get; set; }
        public decimal Qty { get; set; }
        public bool Disassembled { get; set; }
        #endregion
    }
}
