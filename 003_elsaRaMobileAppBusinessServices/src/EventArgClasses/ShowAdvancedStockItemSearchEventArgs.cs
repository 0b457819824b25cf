/*
 * Extends the advanced search request with stock item criteria such as customer, depot, group
 * codes and component options. Type starts as StockItemType.Other until a caller sets it.
 */
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class ShowAdvancedStockItemSearchEventArgs : ShowAdvancedSearchEventArgs
    {
        public ShowAdvancedStockItemSearchEventArgs()
        {
            Type = StockItemType.Other;
        }

        public StockItemType Type { get; set; }
        public string Customer { get; set; }
        public string Depot { get; set; }
        public string GroupCode { get; set; }
        public string ProductGroup { get; set; }
        public bool ParentItem { get; set; }
        public bool ShowComponentItems { get; set; }
        public bool FromLoggedInDepot { get; set; }
    }
}
