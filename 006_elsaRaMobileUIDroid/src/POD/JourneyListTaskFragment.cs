/*
 * Holds the JourneyListController that JourneyListActivity reuses when it finds one already set.
 */
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.UI.Droid.Support;
namespace elsaRa.Mobile.UI.Droid.POD
{
    internal class JourneyListTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "JourneyListTaskFragment";

        internal JourneyListController Controller { get; set; }
    }
}
