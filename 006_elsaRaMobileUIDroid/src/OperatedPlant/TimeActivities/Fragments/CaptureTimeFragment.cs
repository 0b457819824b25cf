/*
 * Drives the capture tab: the start, stop and complete buttons call the controller with the
 * current time, and the visibility of the start and stop buttons follows bindings to the
 * controller's StartVisible and StopVisible.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments
{
    /// <summary>
    /// Today's booking timed with start and stop; finishing completes the capture and asks about
    /// return travel.
    /// </summary>
    public class CaptureTimeFragment : EditableTimeFragmentBase<CaptureTimeController>
    {
        /// <summary>
        /// CaptureTimeActivity starts the travel form with this code and handles its result itself.
        /// </summary>
        public const int AddTravelRequestCode = 3;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.time_capture, container, false);
            return v;
        }

        protected override void SetupControls()
        {
            base.SetupControls();
            // Initial values are set before the CheckedChange handlers are attached, so loading
            // the booking does not write back to it; later toggles do.
            chkFullDay.Checked = controller.Booking.FullDay;
            chkPTS.Checked = controller.Booking.PTS;
            chkFullDay.CheckedChange += (sender, e) => controller.Booking.FullDay = e.IsChecked;
            chkPTS.CheckedChange += (sender, e) => controller.Booking.PTS = e.IsChecked;

            var btnStart = v.FindViewById<Button>(Resource.Id.btnStart);
            var btnStop = v.FindViewById<Button>(Resource.Id.btnStop);
            // Each binding is kept in the bindings list; BoolToVisibility turns the controller's
            // flags into button visibility.
            bindings.Add(this.SetBinding(() => controller.StartVisible, () => btnStart.Visibility).ConvertSourceToTarget(ValueConverters.BoolToVisibility));
            bindings.Add(this.SetBinding(() => controller.StopVisible, () => btnStop.Visibility).ConvertSourceToTarget(ValueConverters.BoolToVisibility));
            btnStart.Click += (sender, e) =>
            {
                // Start takes the device's local time and then asks the outbound travel question;
                // completing likewise asks about return travel afterwards.
                controller.Start(DateTime.Now);
                controller.AskTravelQuestion();
            };
            // Stop also uses DateTime.Now but asks no question.
            btnStop.Click += (sender, e) => controller.Stop(DateTime.Now);
            v.FindViewById<Button>(Resource.Id.btnComplete).Click += (sender, e) =>
            {
                controller.CompleteBookingTimeCapture();
                controller.AskReturnTravelQuestion();
            };
            controller.SetStartStopControlVisibility();
        }

        public override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            // Travel periods come back to the activity, which adds them.
            if (requestCode != AddTravelRequestCode)
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }
    }
}
