/*
 * Supplies localized item-number and sub-group labels for contract item searches by returning the
 * matching entries from the shared Strings resources.
 */
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.Search.TextManagers
{
    public class ContractItemSearchTextManager : IContractItemSearchTextManager
    {
        public string ItemNumber()
        {
            return Strings.ItemNumber;
        }

        public string SubGroup()
        {
            return Strings.SubGroup;
        }
    }
}
