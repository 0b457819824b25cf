/*
 * Holds the inputs for a damage registration stock search. Only SerializedAdvancedSearchConfig
 * starts as an empty string; the other strings start null.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class DamageRegistrationStockSearchParameters
{
    public string LangId { get; set; }
    public string Depot { get; set; }
    public string ItemNumber { get; set; }
    public bool IsMultipleBarcodeOptionOn { get; set; }
    public string SerializedAdvancedSearchConfig { get; set; } = string.Empty;
}
