/*
 * Edits a booking's periods and its full-day and PTS flags, and opens the add-period form, whose
 * Ok result is added to the controller.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers;
using elsaRa.Mobile.UI.Droid.OperatedPlant.EditTimeSpan;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments
{
    /// <summary>
    /// A booking's time periods to change, delete or add to, with its full-day and PTS flags.
    /// </summary>
    public class EditTimeFragment : EditableTimeFragmentBase<EditTimeController>
    {
        /// <summary>
        /// Same value as CaptureTimeFragment's travel code, but this fragment starts and handles
        /// its own request.
        /// </summary>
        public const int AddTimeSpanRequestCode = 3;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.time_edit, container, false);
            return v;
        }

        protected override void SetupControls()
        {
            base.SetupControls();
            // Flags are loaded before the CheckedChange handlers are attached, so loading does not
            // write back to the booking; later toggles do.
            chkFullDay.Checked = controller.Booking.FullDay;
            chkPTS.Checked = controller.Booking.PTS;
            chkFullDay.CheckedChange += (sender, e) => controller.Booking.FullDay = e.IsChecked;
            chkPTS.CheckedChange += (sender, e) => controller.Booking.PTS = e.IsChecked;
            v.FindViewById<Button>(Resource.Id.btnAddTimeSpan).Click += AddTimeSpan_Click;
        }

        private void AddTimeSpan_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Activity, typeof(AddTimeSpanActivity));
            // The booking date goes as JSON under CurrentDateKey; the fragment's own
            // StartActivityForResult brings the result back to this fragment's OnActivityResult.
            intent.PutExtra("CurrentDateKey", JsonConvert.SerializeObject(controller.Booking.Date));
            StartActivityForResult(intent, AddTimeSpanRequestCode);
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Other codes go to the base handler. For code 3 a non-Ok result is dropped, and an Ok
            // result carries the new period as a string under TimePeriodKey.
            if (requestCode != AddTimeSpanRequestCode)
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
            else if (resultCode == Result.Ok)
            {
                controller.AddTimeSheetPeriod(data.GetStringExtra("TimePeriodKey"));
            }
        }
    }
}
