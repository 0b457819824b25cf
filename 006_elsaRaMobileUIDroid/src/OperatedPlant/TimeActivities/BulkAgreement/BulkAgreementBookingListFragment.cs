/*
 * Lists the bookings awaiting bulk agreement, one row per booking with its date, start, end and
 * break hours and an agreed check box. Tapping a row hands that booking to the controller's
 * DispatchInCompleteBooking. Ticking a box reports the booking's RecId and new state to
 * SelectItem. Init receives the controller from the host BulkAgreementActivity and wires the list.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.BulkAcceptance;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.BulkAgreement
{
    class BulkAgreementBookingListFragment : ListFragment
        , IInitializableFragment<BulkAcceptanceController>
        , CompoundButton.IOnCheckedChangeListener
    {
        View v;

        BulkAcceptanceController controller;

        public void Init(BulkAcceptanceController bulkAcceptanceController)
        {
            // Init replaces the controller and rebuilds the adapter each time it is called.
            controller = bulkAcceptanceController;
            SetupControls();
        }

        void SetupControls()
        {
            ListAdapter = 
                controller.BookingsToAgree
                    .GetAdapter<OperatedPlantBookingModel>(GetTimeSpanAdapter);
            ListView.ItemClick += ListViewOnItemClick;
        }

        void ListViewOnItemClick(
            Object sender, AdapterView.ItemClickEventArgs e)
        {
            // The booking is looked up by row position in BookingsToAgree, the same collection the
            // adapter shows.
            OperatedPlantBookingModel booking = controller.BookingsToAgree[e.Position];
            controller.DispatchInCompleteBooking(booking);
        }

        View GetTimeSpanAdapter(Int32 position, OperatedPlantBookingModel booking, View view)
        {
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.BulkAgreementBookingListItem, null);
            }

            // Hours come from GetHours with the matching TimespanType, so their formatting lives
            // in the model.
            view.FindViewById<TextView>(Resource.Id.bulkAgreementItemDate).Text = booking.Date.ToShortDateString();
            view.FindViewById<TextView>(Resource.Id.bulkAgreementItemEndTime).Text = booking.GetHours(TimespanType.EndHours);
            view.FindViewById<TextView>(Resource.Id.bulkAgreementItemStartTime).Text = booking.GetHours(TimespanType.StartHours);
            view.FindViewById<TextView>(Resource.Id.bulkAgreementItemBreakTime).Text = booking.GetHours(TimespanType.BreakHours);

            var chkbox = view.FindViewById<CheckBox>(Resource.Id.bulkAgreementTimeItemCheck);
            // The RecId in Tag tells OnCheckedChanged which booking the box belongs to, even after
            // the row is recycled for another booking.
            chkbox.Tag = booking.RecId;
            // The listener is removed while Checked is set from the model, so filling or recycling
            // a row does not call SelectItem; it is reattached afterwards for user taps.
            chkbox.SetOnCheckedChangeListener(null);
            // The box is checked when the BookingAgreed flag is set, whatever other status flags
            // the booking has.
            chkbox.Checked =
                booking.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.BookingAgreed);
            chkbox.SetOnCheckedChangeListener(this);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            BulkAgreementActivity act = Activity as BulkAgreementActivity;
            if (act != null)
            {
                act.InitializeFragment(this);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            v = inflater.Inflate(Resource.Layout.BulkAgreementBookingList, container, false);
            return v;
        }

        public void OnCheckedChanged(CompoundButton buttonView, Boolean isChecked)
        {
            // A box without a Tag is ignored.
            String owner = buttonView.Tag?.ToString();
            if (owner != null)
            {
                controller.SelectItem(owner, isChecked);
            }
        }
    }
}
