/*
 * Shows an agreed booking's periods with its full-day and PTS flags, read only.
 */
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments
{
    /// <summary>
    /// An agreed booking's time periods and flags, read only.
    /// </summary>
    public class AgreedTimeFragment : TimeFragmentBase<AgreedTimeController>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.time_agreed, container, false);
            return v;
        }

        protected override void SetupControls()
        {
            base.SetupControls();
            // The boxes show the booking's flags but are disabled and get no CheckedChange
            // handlers, so nothing on this tab can change the booking.
            chkFullDay.Checked = controller.Booking.FullDay;
            chkPTS.Checked = controller.Booking.PTS;
            chkFullDay.Enabled = false;
            chkPTS.Enabled = false;
        }
    }
}
