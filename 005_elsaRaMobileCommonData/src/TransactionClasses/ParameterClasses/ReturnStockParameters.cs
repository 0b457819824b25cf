/*
 * Holds item, depot, user, quantity, value and reference for returning stock; Qty and Value are
 * decimals, and NotHire is a flag.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class ReturnStockParameters
{
    public string ItemNumber { get; set; }
    public string Depot { get; set; }
    public string UserName { get; set; }
    public decimal Qty { get; set; }
    public decimal Value { get; set; }
    public string Reference { get; set; }
    public bool NotHire { get; set; }
}
