/*
 * Declares an item search by number, with overrideConfiguredSearch defaulting to false.
 */
namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IItemSearch
{
    bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false);
}
