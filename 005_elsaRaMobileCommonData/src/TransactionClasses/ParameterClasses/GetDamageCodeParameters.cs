/*
 * Holds the search text, language and item number for a damage code lookup, plus a multi-language
 * description flag.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetDamageCodeParameters
{
    public string SearchText { get; set; }
    public string LanguageId { get; set; }
    public bool UseMultiLanguageItemDescription { get; set; }
    public string ItemNo { get; set; }
}
