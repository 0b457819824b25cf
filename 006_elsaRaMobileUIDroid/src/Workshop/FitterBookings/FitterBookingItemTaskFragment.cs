using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    /// <summary>
    /// Retained task fragment of the booking item screen, found by the tag
    /// "FitterBookingItemTaskFragment": keeps the item controller across activity restarts and
    /// runs the item's save in the background.
    /// </summary>
    internal class FitterBookingItemTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "FitterBookingItemTaskFragment";

        internal FitterBookingItemController Controller { get; set; }
    }
}
