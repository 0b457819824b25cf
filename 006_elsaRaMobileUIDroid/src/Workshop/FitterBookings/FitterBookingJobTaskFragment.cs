using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    /// <summary>
    /// Retained task fragment of the booking job screen, found by the tag
    /// "FitterBookingJobTaskFragment": keeps the job controller across activity restarts and runs
    /// the completion in the background.
    /// </summary>
    internal class FitterBookingJobTaskFragment : TaskFragment
    {
        internal const string FragmentTag = "FitterBookingJobTaskFragment";

        internal FitterBookingJobController Controller { get; set; }
    }
}
