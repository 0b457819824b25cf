/*
 * Stock item search row giving description, sub group and location; Unique is typed as decimal.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class LocationStockItemSearchResult : ModelBase
    {
        public string ItemNo { get; set; }
        public string Description { get; set; }             
        public decimal Unique { get; set; }
        public string SubGroup { get; set; }
        public string Location { get; set; }
    }
}
