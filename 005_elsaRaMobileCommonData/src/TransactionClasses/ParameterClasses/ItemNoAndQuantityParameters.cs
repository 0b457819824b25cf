/*
 * Holds an item number with a decimal quantity, a depot and a username.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class ItemNoAndQuantityParameters
{
    public string ItemNo { get; set; }
    public decimal Quantity { get; set; }
    public string Depot { get; set; }
    public string Username { get; set; }
}
