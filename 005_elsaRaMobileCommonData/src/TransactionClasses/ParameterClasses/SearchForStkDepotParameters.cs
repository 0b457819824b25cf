using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Class for search for stk depot parameters.
    /// </summary>
    public class SearchForStkDepotParameters : TextSearchParameter
    {
        /// <summary>
        /// Gets or sets code.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Gets or sets item no.
        /// </summary>
        public string ItemNo { get; set; }
    }
}
