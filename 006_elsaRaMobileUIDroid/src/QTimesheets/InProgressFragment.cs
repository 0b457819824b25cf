/*
 * Shows the on-site stage of a contract job: the arrival time, a button that starts or ends a
 * break, the breaks so far, and the off-site button. Clicks go straight to the shared
 * ContractJobController. The screen is redrawn only by RefreshState, which runs from Init and
 * again on the UI thread each time the controller raises FormStateChanged.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.QTimesheets;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
    /// <summary>
    /// Work on site: breaks taken and ended, then the off-site time.
    /// </summary>
    class InProgressFragment : Fragment
    {
        private ContractJobController controller;

        private TextView lblOnSiteTime;
        private Button btnBreak;
        private ListView lstBreaks;
        private Button btnOffSite;

        public void Init(ContractJobController controller)
        {
            // Comparing references means a repeated Init with the same controller adds no second
            // handler, so one state change still gives one refresh.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.qtimesheets_inprogress, container, false);
            lblOnSiteTime = v.FindViewById<TextView>(Resource.Id.lblOnSiteTime);
            btnBreak = v.FindViewById<Button>(Resource.Id.btnBreak);
            lstBreaks = v.FindViewById<ListView>(Resource.Id.lstBreaks);
            btnOffSite = v.FindViewById<Button>(Resource.Id.btnOffSite);
            btnBreak.Click += (sender, e) => controller.ToggleBreak();
            btnOffSite.Click += (sender, e) => controller.SetOffSiteTime();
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
            // The check covers a fragment destroyed before Init ever set a controller, when there
            // is nothing to unsubscribe.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // With no activity there is nothing to draw on, so the event is dropped; otherwise the
            // redraw moves to the UI thread.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => RefreshState());
            }
        }

        private void RefreshState()
        {
            var state = controller.State;
            var inProgress = state.State == ContractJobFormState.StateEnum.InProgress;

            // DateTime.MinValue marks a time not yet recorded, which shows as a blank label rather
            // than as a clock time.
            lblOnSiteTime.Text = state.OnSiteTime == DateTime.MinValue ? string.Empty : state.OnSiteTime.ToShortTimeString();
            btnBreak.Text = Resources.GetString(state.OnABreak ? Resource.String.EndBreak : Resource.String.StartBreak);
            // Both buttons work only while the job is InProgress; in any other state this screen
            // is read-only.
            btnBreak.Enabled = inProgress;
            btnOffSite.Enabled = inProgress;
            // A new adapter is built from the controller's breaks on each refresh, so the list
            // shows the latest break descriptions.
            lstBreaks.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, controller.GetBreaks().Select(x => x.GetDescription()).ToList());
        }
    }
}
