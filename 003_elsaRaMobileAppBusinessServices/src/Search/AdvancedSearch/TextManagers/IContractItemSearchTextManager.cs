/*
 * Declares the item number and subgroup label texts for contract item search.
 */
namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;

public interface IContractItemSearchTextManager
{
    string ItemNumber();
    string SubGroup();
}
