/*
 * Text search parameters for stock item service records, adding depot, language and
 * depot-restriction flags.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class SearchForStockItemServiceRecordParameters : TextSearchParameter
    {
        public string Depot { get; set; }

        public bool UseMultiLanguageItemDescriptions { get; set; }

        public string LanguageId { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string SerializedAdvancedSearchConfig { get; set; } = string.Empty;

        public bool OnlyFindItemsFromLoggedInDepot { get; set; }

        public bool AllowOnSiteRepair { get; set; }
    }
}
