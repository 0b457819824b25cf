/*
 * Holds just the item number to search for.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class ItemNoSearchParameter
{
    public string ItemNo { get; set; }
}
