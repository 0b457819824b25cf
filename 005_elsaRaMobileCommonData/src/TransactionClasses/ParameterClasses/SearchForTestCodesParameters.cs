/*
 * Search text and depot for test codes; it does not derive from TextSearchParameter.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class SearchForTestCodesParameters
    {
        public string SearchText { get; set; }

        public string Depot { get; set; }
    }
}
