/*
 * Task fragment that holds the internal job controller, so that later activity instances can reuse
 * it.
 */
using elsaRa.Mobile.Core.QTimesheets;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
    class InternalJobTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "InternalJobTaskFragment";

        internal InternalJobController Controller { get; set; }
    }
}
