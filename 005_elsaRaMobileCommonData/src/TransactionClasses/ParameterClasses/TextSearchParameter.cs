namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Base text search parameter class.
    /// </summary>
    public class TextSearchParameter
    {
        /// <summary>
        /// Gets or sets search text.
        /// </summary>
        public string SearchText { get; set; }
        /// <summary>
        /// Gets or sets depot code.
        /// </summary>
        public string DepotCode { get; set; }
    }
}
