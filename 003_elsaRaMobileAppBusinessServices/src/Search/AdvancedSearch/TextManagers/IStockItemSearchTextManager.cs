/*
 * Declares label texts for subgroup, item number, serial number and direct allocations.
 */
namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;

public interface IStockItemSearchTextManager
{
    string SubGroup();
    string ItemNumber();
    string SerialNo();
    string DirectAllocations();
}
