/*
 * Extends TextSearchParameter's search text and depot code with stock item filters and flags.
 * Every member is a plain auto-property with no initializer, so strings start as null, numbers as
 * 0 and flags as false.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class SearchForStockItemParameters : TextSearchParameter
    {
        public int SearchFilter { get; set; }
        /// <summary>
        /// Gets or sets type for purchases use only.
        /// </summary>
        public int Type { get; set; }
        public string Customer { get; set; }

        public string ProductGroup { get; set; }

        public string GroupCode { get; set; }

        public bool UseMultiLanguageDescription { get; set; }

        public string LanguageId { get; set; }

        public bool MandatoryInspection { get; set; }

        /// <summary>
        /// Gets or sets depot.
        /// </summary>
        public string Depot { get; set; }
        public bool ShowComponentItems { get; set; }

        /// <summary>
        /// Left null by default, unlike the matching property on the service record search
        /// parameters, which starts as an empty string.
        /// </summary>
        public string SerializedAdvancedSearchConfig { get; set; }

        public bool OnlyFindItemsFromLoggedInDepot { get; set; }

        public bool IsMultipleBarcodesOptionOn { get; set; }
    }
}
