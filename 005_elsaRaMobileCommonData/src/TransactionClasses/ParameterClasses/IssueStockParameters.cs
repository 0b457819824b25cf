/*
 * Holds item, depot, user and a decimal quantity for issuing stock, with a NotHire flag.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class IssueStockParameters
{
    public string ItemNumber { get; set; }
    public string Depot { get; set; }
    public string UserName { get; set; }
    public decimal Qty { get; set; }
    public bool NotHire { get; set; }
}
