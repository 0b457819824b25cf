/*
 * Task fragment that the list fragment looks up by FragmentTag to run controller date updates.
 */
using Android.App;
using Android.OS;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    internal class FitterBookingListTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "FitterBookingListTaskFragment";

        internal FitterBookingListController Controller { get; set; }
    }
}
