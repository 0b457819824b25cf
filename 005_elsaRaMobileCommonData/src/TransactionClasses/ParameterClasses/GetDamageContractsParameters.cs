/*
 * Holds item number and search text for damage contracts; Acct defaults to empty and the others to
 * null.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetDamageContractsParameters
{
    public string ItemNumber { get; set; }
    public string Acct { get; set; } = string.Empty;
    public string SearchText { get; set; }
}
