/*
 * Extends TextSearchParameter with the sub group code to search within.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SearchForItemForDepotTransferAllocationParameters : TextSearchParameter
{
    public string SubGroupCode { get; set; }
}
