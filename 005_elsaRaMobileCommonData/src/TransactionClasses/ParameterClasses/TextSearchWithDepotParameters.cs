namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Besic text search parameter with logged in depot field.
    /// </summary>
    public class TextSearchWithDepotParameters : TextSearchParameter
    {
        /// <summary>
        /// Gets or sets depot.
        /// </summary>
        public string Depot { get; set; }
        /// <summary>
        /// Adds language, user and search-config fields to the depot search. SerializedSearchConfig
        /// is only relevant when OverrideSearchConfig is set.
        /// </summary>
        public string LanguageId { get; set; }
        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the serialized AdvancedSearchConfig object
        /// </summary>
        public string SerializedSearchConfig { get; set; }
        /// <summary>
        /// True if the user has chosen to override the prefered search config
        /// </summary>
        public  bool OverrideSearchConfig { get; set; }

        /// <summary>
        /// Sent along with the search as a flag.
        /// </summary>
        public bool IsMultipleBarcodesOptionOn { get; set; }
    }
}
