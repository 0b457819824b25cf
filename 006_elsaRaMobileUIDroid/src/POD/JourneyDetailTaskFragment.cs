/*
 * Carries a JourneyDetailController on a TaskFragment that can be found by its fixed FragmentTag.
 */
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.POD
{
    class JourneyDetailTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "JourneyDetailTaskFragment";

        internal JourneyDetailController Controller { get; set; }
    }
}
