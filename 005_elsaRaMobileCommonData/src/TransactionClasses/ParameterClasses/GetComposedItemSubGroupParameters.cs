/*
 * Holds search text, language and depot for a composed item sub group search, plus an advanced
 * search config that defaults to empty.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetComposedItemSubGroupParameters
{
    public string SearchText { get; set; }
    public string LanguageId { get; set; }
    public string Depot { get; set; }
    public string SerializedAdvancedSearchConfig { get; set; } = string.Empty;
}
