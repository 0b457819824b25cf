/*
 * Supplies localized labels for stock item searches: item number, serial number, sub-group and
 * direct allocations. Each is returned as the like-named Strings resource, the same entries other
 * search text managers use.
 */
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.Search.TextManagers
{
    public class StockItemSearchTextManager : IStockItemSearchTextManager
    {
        public string ItemNumber()
        {
            return Strings.ItemNumber;
        }

        public string SerialNo()
        {
            return Strings.SerialNo;
        }

        public string SubGroup()
        {
            return Strings.SubGroup;
        }

        public string DirectAllocations()
        {
            return Strings.DirectAllocations;
        }
    }
}
