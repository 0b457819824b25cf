/*
 * Lists the job's bookings as a diary, one row per booking, and scrolls to today's row. From there
 * the user can open a booking or bulk-agree the unagreed ones. Once the activity passes in the
 * controller, Init builds the adapter over OperatedPlantJob.OperatedPlantBookings, wires the row
 * click and the bulk button, and binds the button's visibility to AllowBulkAcceptance before
 * scrolling. Row taps index that same bookings list by position and hand the booking to the
 * controller. Bulk agreement sends the unagreed bookings as JSON to BulkAgreementActivity and
 * passes the string it returns to UpdateAcceptedDays.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.OperatedPlantJobController;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.BulkAgreement;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.OperatedPlantJobActivity
{
    public class OperatedPlantJobScheduleFragment : ListFragment, IInitializableFragment<OperatedPlantJobController>
    {
        private List<Binding> bindings = new List<Binding>();
        private Button btnBulkAcceptance;
        private OperatedPlantJobController controller;
        private View v;
        /// <summary>
        /// Kept apart from the activity's codes 1 and 2 so this fragment's result can be told apart
        /// from theirs.
        /// </summary>
        public const int BulkAcceptanceRequestCode = 3;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inflated view is kept in v so SetupControls can find the bulk button later.
            return v = inflater.Inflate(Resource.Layout.OperatedPlantJob_Schedule, container, false);
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == BulkAcceptanceRequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    // The agreed bookings come back as one string under BulkAcceptanceKey and go
                    // to the controller unchanged; other request codes fall through to the base
                    // handler.
                    string bookingsAccepted = data.GetStringExtra("BulkAcceptanceKey");
                    controller.UpdateAcceptedDays(bookingsAccepted);
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            foreach (var binding in bindings)
            {
                binding.Detach();
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (this.Activity is OperatedPlantJobActivity activity)
            {
                activity.InitializeFragment(this);
            }
        }

        public void Init(OperatedPlantJobController controller)
        {
            this.controller = controller;
            SetupControls();
            ScrollToTodaysJob();
        }

        void SetupControls()
        {
            // Rows are built by GetAdapter below. List positions match positions in
            // OperatedPlantBookings, and the click handler relies on that.
            ListAdapter = controller.OperatedPlantJob.OperatedPlantBookings.GetAdapter<OperatedPlantBookingModel>(GetAdapter);
            ListView.ItemClick += ListViewOnItemClick;

            btnBulkAcceptance = v.FindViewById<Button>(Resource.Id.btnBulkAcceptance);
            btnBulkAcceptance.Click += BulkAcceptance_Click;

           
            // The button's visibility follows AllowBulkAcceptance through the BoolToVisibility
            // converter.
            bindings.Add(this.SetBinding(() => controller.AllowBulkAcceptance, () => btnBulkAcceptance.Visibility)
                             .ConvertSourceToTarget(ValueConverters.BoolToVisibility));

        }

        void ScrollToTodaysJob()
        {
            // Compares dates only, ignoring time, and the first booking dated today wins. Example:
            // bookings for Mon, Tue and Wed with today being Tue give index 1, so row 1 is
            // selected. With no booking today the list is left where it is.
            var todaysBooking = controller.OperatedPlantJob.OperatedPlantBookings.FirstOrDefault(a => a.Date.Date == DateTime.Now.Date);
            if(todaysBooking == null)
            {
                return;
            }

            var position = controller.OperatedPlantJob.OperatedPlantBookings.IndexOf(todaysBooking);
            ListView.SetSelection(position);
        }

        View GetAdapter(int position, OperatedPlantBookingModel booking, View view)
        {
            if (view == null)
            {
                // Recycled rows are reused; new rows are inflated without a parent.
                view = Activity.LayoutInflater.Inflate(Resource.Layout.OperatedPlantJob_Schedule_Entry, null);
            }

            view.FindViewById<TextView>(Resource.Id.tvDate).Text = booking.Date.ToShortDateString();

            var tbStatus = view.FindViewById<TextView>(Resource.Id.tbStatus);
            // The status line shows the shift's start and end times when there is a shift,
            // otherwise the weekday name, such as Tuesday.
            if (booking.Shift != null)
            {
                tbStatus.Text = $"{booking.Shift.StartTime} - {booking.Shift.EndTime}";
            }
            else
            {
                tbStatus.Text = booking.Date.DayOfWeek.ToString();
            }

            view.FindViewById<TextView>(Resource.Id.tvDate).Text = booking.Date.ToShortDateString();

            // Visibility is set in both branches because a recycled row may still carry the state
            // of the booking it showed before.
            if (booking.TimePeriods.Any())
            {
                view.FindViewById<LinearLayout>(Resource.Id.TimeContainer).Visibility = ViewStates.Visible;
                // Each field shows the booking's hours for one time span type.
                view.FindViewById<TextView>(Resource.Id.tvOperating).Text = booking.GetHours(TimespanType.Operating);
                view.FindViewById<TextView>(Resource.Id.tvStandby).Text = booking.GetHours(TimespanType.Standby);
                view.FindViewById<TextView>(Resource.Id.tvBreakdown).Text = booking.GetHours(TimespanType.Breakdown);
            }
            else
            {
                view.FindViewById<LinearLayout>(Resource.Id.TimeContainer).Visibility = ViewStates.Gone;
            }
            view.FindViewById<TextView>(Resource.Id.tvStatus).Text = GetStatusText(booking.BookingStatus);
            return view;
        }

        void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Indexes the bookings list with the tapped row position, which holds because the
            // adapter is built from that same list.
            var booking = controller.OperatedPlantJob.OperatedPlantBookings[e.Position];
            controller.ViewBooking(booking);
        }

        void BulkAcceptance_Click(object sender, System.EventArgs e)
        {
            // The unagreed bookings travel to BulkAgreementActivity as one JSON string under
            // BookingsToAgreeKey.
            var convertedUnAgreedBookings = JsonConvert.SerializeObject(controller.UnAgreedBookings);
            var bulkAgreementIntent = new Intent(this.Activity, typeof(BulkAgreementActivity));

            bulkAgreementIntent.PutExtra("BookingsToAgreeKey", convertedUnAgreedBookings);
            // Started from the fragment so the result returns to this fragment's OnActivityResult
            // with code 3.
            this.StartActivityForResult(bulkAgreementIntent, BulkAcceptanceRequestCode);
        }

        /// <summary>
        /// Flags are tested in a fixed order, and the first match decides the text. Example: Agreed
        /// together with Posted reads Locked because Agreed is tested first, while Posted alone
        /// reads Posted. Pending, Rework and Sidelined also read Locked. None is compared by
        /// equality, so only that exact value reads Editable, and a status matching no check gives
        /// an empty string.
        /// </summary>
        string GetStatusText(OperatedPlantBookingModel.Status status)
        {
            if (status.HasFlag(OperatedPlantBookingModel.Status.Agreed))
            {
                return Resources.GetString(Resource.String.Locked);
            }
            if (status.HasFlag(OperatedPlantBookingModel.Status.Void))
            {
                return Resources.GetString(Resource.String.Void);
            }
            if (status.HasFlag(OperatedPlantBookingModel.Status.Dispatched))
            {
                return Resources.GetString(Resource.String.Dispatched);
            }
            if (status.HasFlag(OperatedPlantBookingModel.Status.Posted))
            {
                return Resources.GetString(Resource.String.Posted);
            }
            if (status.HasFlag(OperatedPlantBookingModel.Status.Reposted))
            {
                return Resources.GetString(Resource.String.ReworkedTimesheet);
            }
            if (status.HasFlag(OperatedPlantBookingModel.Status.Pending) ||
                 status.HasFlag(OperatedPlantBookingModel.Status.Rework) ||
                 status.HasFlag(OperatedPlantBookingModel.Status.Sidelined))
            {
                return Resources.GetString(Resource.String.Locked);
            }
            if (status == OperatedPlantBookingModel.Status.None)
            {
                return Resources.GetString(Resource.String.Editable);
            }
            return string.Empty;
        }
    }
}
