/*
 * Provides the filter labels and the analysis-group validation text for contract filtering, each
 * returned directly from the Strings resources.
 */
using elsaRa.Mobile.AppBusinessServices.ContractFilters;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.ContractFilters
{
    /// <summary>
    /// Pulls in all name resources from the common Strings file.
    /// </summary>
    public class ContractFilterTextManager : IContractFilterTextManager
    {
        public string All()
        {
            return Strings.All;
        }

        public string AnalysisGroupValidation1()
        {
            return Strings.AnalysisGroupValidation1;
        }

        public string Filter()
        {
            return Strings.Filter;
        }

        /// <summary>
        /// The method is spelled UnGrouped, but it returns the resource named Ungrouped.
        /// </summary>
        public string UnGrouped()
        {
            return Strings.Ungrouped;
        }
    }
}
