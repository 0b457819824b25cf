/*
 * Base list screen for a booking's timesheet periods. In OnActivityCreated the fragment is passed
 * to the hosting activity when that activity implements IFragmentInitializer. Init stores the
 * controller and calls SetupControls, which builds the list adapter over
 * controller.TimesheetPeriods and shows the booking date. GetTimeSpanAdapter draws each row with
 * the period type, its start and end times, and a colour that flags overlaps. Bindings collected
 * by derived classes are detached in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;
using elsaRa.Mobile.Common.Resources;
using GalaSoft.MvvmLight.Helpers;
using Binding = GalaSoft.MvvmLight.Helpers.Binding;

namespace elsaRa.Mobile.UI.Droid.OperatedPlant.TimeActivities.Fragments
{
    public abstract class TimeFragmentBase<TController> : ListFragment, IInitializableFragment<TController> where TController : ITimeController, IMVVMController
    {
        protected TController controller;
        protected readonly List<Binding> bindings = new List<Binding>();
        protected View v;
        protected CheckBox chkFullDay;
        protected CheckBox chkPTS;

        /// <summary>
        /// Every period type shown must be one of these three keys, because each row looks up both
        /// its label and its colour by type.
        /// </summary>
        private readonly Dictionary<TimespanType, string> typeStrings = new Dictionary<TimespanType, string>
        {
            {TimespanType.Break, Strings.Break},
            {TimespanType.Work, Strings.Work},
            {TimespanType.Travel, Strings.Travel}
        };

        private readonly Dictionary<TimespanType, Color> typeColors = new Dictionary<TimespanType, Color>
        {
            {TimespanType.Break, Color.White},
            {TimespanType.Work, Color.LightGreen},
            {TimespanType.Travel, Color.LightBlue}
        };

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            var iniActivity = Activity as IFragmentInitializer<TController>;
            iniActivity?.InitializeFragment(this);
        }

        /// <summary>
        /// SetupControls reads v, so the derived fragment's layout must already be in v when this
        /// runs.
        /// </summary>
        public virtual void Init(TController controller)
        {
            this.controller = controller;
            SetupControls();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            foreach (var b in bindings)
            {
                b.Detach();
            }
        }

        protected virtual void SetupControls()
        {
            // The adapter draws each row through GetTimeSpanAdapter, so list positions match
            // indexes into TimesheetPeriods.
            ListAdapter = controller.TimesheetPeriods.GetAdapter<MobileTimesheetPeriod>(GetTimeSpanAdapter);

            var txtDate = v.FindViewById<TextView>(Resource.Id.txtDate);
            // ToShortDateString formats the date by the device's current culture.
            txtDate.Text = controller?.Booking.Date.ToShortDateString() ?? string.Empty;

            chkFullDay = v.FindViewById<CheckBox>(Resource.Id.chkFullDay);
            chkPTS = v.FindViewById<CheckBox>(Resource.Id.chkPTS);
        }

        protected View GetTimeSpanAdapter(int position, MobileTimesheetPeriod mobileTimesheetSpan, View view)
        {
            // A recycled row view is reused; a new one is inflated only when none is given.
            if (view == null)
                view = Activity.LayoutInflater.Inflate(Resource.Layout.timesheet_period_row, null);

            var txtType = view.FindViewById<TextView>(Resource.Id.txtType);
            txtType.Text = typeStrings[mobileTimesheetSpan.Type];

            var txtStartTime = view.FindViewById<TextView>(Resource.Id.txtStartTime);
            // Times use the 24-hour format, so a period from 1:05 pm to 5:30 pm shows "13:05" and
            // "17:30".
            txtStartTime.Text = mobileTimesheetSpan.StartTime.ToString("HH:mm");

            var txtEndTime = view.FindViewById<TextView>(Resource.Id.txtEndTime);
            txtEndTime.Text = mobileTimesheetSpan.EndTime.ToString("HH:mm");

            var linearLayout = view.FindViewById<LinearLayout>(Resource.Id.linearLayout);

            // Overlapping periods are red with white text whatever their type, and both branches
            // set every colour so a recycled row never keeps the previous row's colours.
            if (mobileTimesheetSpan.Overlapping)
            {
                linearLayout.SetBackgroundColor(Color.Red);
                txtType.SetTextColor(Color.White);
                txtStartTime.SetTextColor(Color.White);
                txtEndTime.SetTextColor(Color.White);
            }
            else
            {
                linearLayout.SetBackgroundColor(typeColors[mobileTimesheetSpan.Type]);
                txtType.SetTextColor(Color.Black);
                txtStartTime.SetTextColor(Color.Black);
                txtEndTime.SetTextColor(Color.Black);
            }

            return view;
        }
    }
}
