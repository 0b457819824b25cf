using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

/// <summary>
/// Looks up stock items either with the full set of search criteria or by number and identifier
/// alone.
/// </summary>
public interface IItemHelper
{
    /// <summary>
    /// Thirteen parameters, the last four optional bools defaulting to false; named arguments keep
    /// those flags from being swapped.
    /// </summary>
    StockItem GetItem(
        string itemNo,
        string depot,
        StockItemEnums.SearchActive active,
        StockItemEnums.SearchUnique unique,
        string customer,
        StockItemEnums.SearchType type,
        string grpCode,
        StockItemIdentifierEnum identifier,
        string prodGrp,
        bool mandatoryTestInspection = false,
        bool overrideConfiguredSearch = false,
        bool overrideComposedItemCheck = false,
        bool filterByDepot = false);

    StockItem GetItem(string itemNo, StockItemIdentifierEnum identifier, bool overrideConfiguredSearch = false);
}
