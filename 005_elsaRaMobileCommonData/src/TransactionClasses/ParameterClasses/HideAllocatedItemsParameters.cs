/*
 * Holds the single CIRecid whose allocated items are to be hidden.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class HideAllocatedItemsParameters
{
    public string CIRecid { get; set; }
}
