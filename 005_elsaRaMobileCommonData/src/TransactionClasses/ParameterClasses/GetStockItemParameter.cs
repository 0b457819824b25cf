using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.StockItemEnums;
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

/// <summary>
///     This object represents the parameter which the Stock Item Endpoint accepts
/// </summary>
public class GetStockItemParameter
{
    /// <summary>
    ///     This represents the Stock item number identifier.
    ///     This is the key property that should be set when a search needs to be made on a stock item number.
    /// </summary>
    public string ItemNumber { get; set; } = string.Empty;

    /// <summary>
    ///     This represents the Depot identifier, this is key when searching for anything on item numbers, whether it is a
    ///     barcode or the or a barcode or serial number or an item number.
    /// </summary>
    public string Depot { get; set; } = string.Empty;

    /// <summary>
    ///     This represents the Customer identifier, this is key when searching for anything on item numbers, whether it is a
    ///     barcode or the or a barcode or serial number or an item number.
    /// </summary>
    public string Customer { get; set; } = string.Empty;


    /// <summary>
    ///     This property is used to determine whether the stock item search should search for an item which has a certain group
    ///     code.
    /// </summary>
    public string GrpCode { get; set; } = string.Empty;


    /// <summary>
    ///     This property is used to determine whether the stock item search should search for an item which has a certain product
    ///     group.
    /// </summary>
    public string ProductGroup { get; set; } = string.Empty;

    /// <summary>
    ///     This property is used to determine whether the active flag should be checked on the item search.
    ///     If this flag is set then the item search would be filtering for items where the Active flag is the value set for
    ///     this property.
    ///     This is an optional property and if not present the Active flag would not be checked.
    /// </summary>
    public bool? Active { get; set; }

    /// <summary>
    ///     This property is used to determine whether the stock item search should search for Serial number.
    /// </summary>
    public bool? Unique { get; set; }

    /// <summary>
    ///     This property is used to determine whether the stock item search should search for different Stcok classifications,
    ///     types of stock item.
    ///     This is an optional property and if not present no search would occur for different types of stock.
    ///     This could be used for example to search for Component items for a component group, or other group types.
    /// </summary>
    public SearchType? Type { get; set; }

    /// <summary>
    ///     This property is used to determine whether the stock item search should search for Barcode.
    /// </summary>
    public StockItemIdentifierEnum ItemIsBarcode { get; set; }

    /// <summary>
    ///     This property is used to determine whether the stock item search should check if Mandatory is set.
    ///     The stock item object has a property called Mandatory inspection, if this property is set on the stock item then it
    ///     means there is an item specific test which
    ///     is required when the item is hired out or when a specific job has taken place on the item.
    /// </summary>
    public bool MandatoryInspection { get; set; }

    /// <summary>
    ///     This property is used to determine the language of the user when returning the Stock item details.
    ///     We have the items description in different languages as well as the language ID returned as text as we use the
    ///     language ID has a base for operations in cirtain places but we also return the language id which is translated as
    ///     most nominal Ledger systems have different language ids then ours and we don't won't it to go out of date every time
    ///     our id changes.
    /// </summary>
    public string LanguageId { get; set; }

    /// <summary>
    ///     This property is used to determine if the item search should find component items
    /// </summary>
    public bool FindComponentItems { get; set; }

    /// <summary>
    ///     This property is used to determine if the item search should appy depot check before returning an item.
    /// </summary>
    public bool FilterByDepot { get; set; }

    /// <summary>
    ///     This property is used to determine whether the stock item search should add multiple barcode records as available or
    ///     even check if it's on.
    ///     we could pas this in as a global setting in as optional but we need a property in the class if we were to pass true
    ///     or false
    /// </summary>
    public bool IsMultipleBarcodesOptionOn { get; set; }

    /// <summary>
    /// Serialized advanced search settings. Defaults to empty rather than null.
    /// </summary>
    public string SerializedAdvancedSearchConfig { get; set; } = string.Empty;
}
