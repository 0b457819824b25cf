/*
 * Adds the bin code, item number and current depot to what TextSearchParameter holds.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SearchForBinLocationParameters : TextSearchParameter
{
    public string BinCode { get; set; }
    public string ItemNo { get; set; }
    public string CurrentDepot { get; set; }
}
