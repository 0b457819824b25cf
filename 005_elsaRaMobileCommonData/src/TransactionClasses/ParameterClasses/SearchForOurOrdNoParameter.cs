/*
 * Extends TextSearchParameter with an OurOrdNo value to search on.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SearchForOurOrdNoParameter : TextSearchParameter
{
    public string OurOrdNo { get; set; }
}
