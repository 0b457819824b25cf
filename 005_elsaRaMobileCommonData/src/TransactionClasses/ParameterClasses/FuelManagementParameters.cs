/*
 * Holds the item, depot, language, contract and CIRecID keys for fuel management; each starts as
 * an empty string rather than null.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class FuelManagementParameters
{
    public string ItemNo { get; set; } = string.Empty;
    public string Depot { get; set; } = string.Empty;
    public string LangID { get; set; } = string.Empty;
    public string ContNo { get; set; } = string.Empty;
    public string CIRecID { get; set; } = string.Empty;
}
