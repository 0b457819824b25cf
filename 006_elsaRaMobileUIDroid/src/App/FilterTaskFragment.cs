/*
 * Holds the filter controller so that FilterActivity can reuse it instead of rebuilding it from
 * intent extras.
 */
using elsaRa.Mobile.AppBusinessServices.ContractFilters;
using elsaRa.Mobile.Core.ContractFilters;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.App
{
    internal class FilterTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "AnalysisGroupFilterTaskFragment";

        internal FilterController Controller { get; set; }
    }
}
