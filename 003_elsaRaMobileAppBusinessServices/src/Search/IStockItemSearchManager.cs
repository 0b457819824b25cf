/*
 * Declares label texts for subgroup, item number and serial number.
 */
namespace elsaRa.Mobile.AppBusinessServices.Search;

public interface IStockItemSearchManager
{
    string SubGroup();
    string ItemNumber();
    string SerialNo();
}
