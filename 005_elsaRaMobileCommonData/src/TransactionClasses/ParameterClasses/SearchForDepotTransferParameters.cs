/*
 * Extends TextSearchParameter with the depot in which to search depot transfers.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SearchForDepotTransferParameters : TextSearchParameter
{
    public string Depot { get; set; }
}
