/*
 * Carries the FitterBookingAllocationController between FitterBookingPartActivity instances and
 * runs the part flow's tasks; found by FragmentTag.
 */
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    class FitterBookingPartTaskFragment :
        TaskFragment
    {
        internal const string FragmentTag = "FitterBookingPartTaskFragment";

        internal FitterBookingAllocationController Controller { get; set; }
    }
}
