/*
 * Holds language, item number and depot for a location stock item search, with a multiple barcode
 * flag and a search config that defaults to empty.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class LocationStockItemSearchParameters
{
    public string LangId { get; set; }
    public string ItemNumber { get; set; }
    public string Depot { get; set; }
    public bool IsMultipleBarcodeOptionOn { get; set; }
    public string SerializedAdvancedSearchConfig { get; set; } = string.Empty;
}
