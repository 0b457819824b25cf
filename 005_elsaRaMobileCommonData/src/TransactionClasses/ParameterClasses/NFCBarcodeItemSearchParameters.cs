/*
 * Holds language, item number and depot for an NFC or barcode item search; the search config
 * defaults to empty.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class NFCBarcodeItemSearchParameters
{
    public string LangId { get; set; }
    public string ItemNumber { get; set; }
    public string Depot { get; set; }
    public string SerializedAdvancedSearchConfig { get; set; } = string.Empty;
}
