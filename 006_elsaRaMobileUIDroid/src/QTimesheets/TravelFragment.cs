/*
 * Records the start and stop of one journey of a contract job, either to site or back from site,
 * as chosen by the constructor's flag. The flag picks which pair of times the labels show, which
 * controller calls the buttons make and which form states enable them. Each button works only in
 * its own state, so a journey is started before it is stopped. Stopping the journey back from site
 * also closes the activity.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.QTimesheets;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
    /// <summary>
    /// Start and stop of the journey to site (onsite true) or back from site (onsite false).
    /// </summary>
    class TravelFragment : Fragment
    {
        /// <summary>
        /// Set once in the constructor: true for the journey to site, false for the journey back.
        /// </summary>
        private readonly bool onsite;
        private ContractJobController controller;

        private TextView lblTravelStart;
        private TextView lblTravelStop;
        private Button btnStartTravel;
        private Button btnStopTravel;

        public TravelFragment(bool onsite)
        {
            this.onsite = onsite;
        }

        public void Init(ContractJobController controller)
        {
            // A repeat Init with the same controller adds no second handler, so one state change
            // still gives one refresh.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.qtimesheets_travel, container, false);
            lblTravelStart = v.FindViewById<TextView>(Resource.Id.lblTravelStart);
            lblTravelStop = v.FindViewById<TextView>(Resource.Id.lblTravelStop);
            btnStartTravel = v.FindViewById<Button>(Resource.Id.btnStartTravel);
            btnStopTravel = v.FindViewById<Button>(Resource.Id.btnStopTravel);
            btnStartTravel.Click += btnStartTravel_Click;
            btnStopTravel.Click += btnStopTravel_Click;
            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void btnStartTravel_Click(object sender, EventArgs e)
        {
            if (onsite)
            {
                controller.StartOnsiteTravel();
            }
            else
            {
                controller.StartOffsiteTravel();
            }
        }

        private void btnStopTravel_Click(object sender, EventArgs e)
        {
            // Stopping the journey to site only records the stop with the controller; the activity
            // stays open.
            if (onsite)
            {
                controller.StopOnsiteTravel();
            }
            else
            {
                // The day is complete and the controller has been reset: the job closes.
                controller.StopOffsiteTravel();
                Activity.Finish();
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // With no activity there is nothing to draw on; otherwise the redraw moves to the UI
            // thread.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => RefreshState());
            }
        }

        private void RefreshState()
        {
            var state = controller.State;
            // For example, with onsite false the labels read OffsiteTravelStart and
            // OffsiteTravelStop, and an unset time (DateTime.MinValue) shows as blank.
            var start = onsite ? state.OnsiteTravelStart : state.OffsiteTravelStart;
            var stop = onsite ? state.OnsiteTravelStop : state.OffsiteTravelStop;

            lblTravelStart.Text = start == DateTime.MinValue ? string.Empty : start.ToShortTimeString();
            lblTravelStop.Text = stop == DateTime.MinValue ? string.Empty : stop.ToShortTimeString();

            // For the journey back, Start is enabled only in StartTravelOffsite and Stop only in
            // StopTravelOffsite; the two states differ, so both buttons are never enabled
            // together.
            btnStartTravel.Enabled = state.State == (onsite ? ContractJobFormState.StateEnum.StartTravelOnsite : ContractJobFormState.StateEnum.StartTravelOffsite);
            btnStopTravel.Enabled = state.State == (onsite ? ContractJobFormState.StateEnum.StopTravelOnsite : ContractJobFormState.StateEnum.StopTravelOffsite);
        }
    }
}
