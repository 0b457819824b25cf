/*
 * Holds the keys for an extended test definition lookup: code, item, job, contract, depot, test
 * result RecId and test code, plus language and multi-language description settings.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetExtendedTestDefParameters
{
    public string Code { get; set; }
    public bool UseMultiLanguageItemDescription { get; set; }
    public string LanguageId { get; set; }
    public string ItemNo { get; set; }
    public string JobNo { get; set; }
    public string ContNo { get; set; }
    public string Depot { get; set; }
    public string TestResRecId { get; set; }
    public string TestCode { get; set; }
}
