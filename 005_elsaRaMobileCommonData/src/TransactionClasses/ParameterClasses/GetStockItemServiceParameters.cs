using elsaRa.Mobile.CommonData.Enums;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

/// <summary>
/// Service-level stock item lookup by item number or by barcode record.
/// </summary>
public class GetStockItemServiceParameters
{
    /// <summary>
    ///     This is the item number we want to match when doing a look up
    /// </summary>
    public string ItemNumber { get; set; }

    /// <summary>
    ///     this is the user depot used when matching the depot property on stock.
    ///     This is required when we only want to return items from a particular depot.
    /// </summary>
    public string Depot { get; set; }

    /// <summary>
    ///     Barcode RecId
    /// </summary>
    public string RecID { get; set; }

    /// <summary>
    ///     This is a value which dictates if we need to search by item number first and if that fails then
    ///     we try to do a barcode search or should we search for the barcode first and if that fails then search for the item
    ///     number.
    ///     This property is ignored if we are not searching for an item number but just a barcode.
    /// </summary>
    public bool IsItemBarcode { get; set; }

    /// <summary>
    ///     This is property used to determine if we should search the separate barcode table defined for an item when trying to
    ///     find a stock item.
    ///     If this is turned on then we would search the completely different barcode table where we allow many barcodes to be
    ///     assigned to a stock item.
    ///     If its turned off then we wouldn't look for an item on the barcode table
    /// </summary>
    public bool IsMultipleBarcodesOn { get; set; }

    /// <summary>
    ///     This is property used to determine the language to return the stock item general description in.
    ///     The general description by default is in english so regardless of whether this is turned on we will still return the
    ///     generic description
    /// </summary>
    public string LanguageId { get; set; }

    /// <summary>
    ///     This is value which dictates if we need to search by exact item number or use a
    ///     like search
    /// </summary>
    public bool UseLike { get; set; }

    /// <summary>
    ///     This value specifies if we need to filter items found by the depot configured
    /// </summary>
    public bool OnlyFindItemsFromLoggedInDepot { get; set; }
    /// <summary>
    /// Flag sent to the service. Its effect is decided on the receiving side.
    /// </summary>
    public bool AllowOnSiteRepair { get; set; }
    /// <summary>
    /// Defaults to an empty string so that it is never null unless assigned.
    /// </summary>
    public string SerializedAdvancedSearchConfig { get; set; } = string.Empty;
}
