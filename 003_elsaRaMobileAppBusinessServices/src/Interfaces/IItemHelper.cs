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
    /// Thirteen parameters; all after the depot are optional, the filters open (DontMind) and the
    /// four bools false; named arguments keep those flags from being swapped.
    /// </summary>
    StockItem GetItem(
        string itemNo,
        string depot,
        StockItemEnums.SearchActive active = StockItemEnums.SearchActive.DontMind,
        StockItemEnums.SearchUnique unique = StockItemEnums.SearchUnique.DontMind,
        string customer = "",
        StockItemEnums.SearchType type = StockItemEnums.SearchType.DontMind,
        string grpCode = "",
        StockItemIdentifierEnum identifier = StockItemIdentifierEnum.DontMind,
        string prodGrp = "",
        bool mandatoryTestInspection = false,
        bool overrideConfiguredSearch = false,
        bool overrideComposedItemCheck = false,
        bool filterByDepot = false);

    StockItem GetItem(string itemNo, StockItemIdentifierEnum identifier = StockItemIdentifierEnum.DontMind, bool overrideConfiguredSearch = false);
}
