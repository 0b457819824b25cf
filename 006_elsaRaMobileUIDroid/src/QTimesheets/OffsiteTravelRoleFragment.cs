/*
 * Asks whether the operator drives or rides on the journey back from site, passing true for driver
 * and false for passenger to the controller. Both buttons are enabled only in the
 * OffSiteTravelRole form state. RefreshState checks this on Init and again on each
 * FormStateChanged, run on the UI thread.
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
    /// Chooses whether the operator drives or rides on the way back from site.
    /// </summary>
    class OffsiteTravelRoleFragment : Fragment
    {
        private ContractJobController controller;

        private Button btnTravelDriver;
        protected Button btnTravelPassenger;

        /// <summary>
        /// Repeat calls with the same controller only refresh; a new controller is subscribed once
        /// before the refresh.
        /// </summary>
        public virtual void Init(ContractJobController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.qtimesheets_travel_role, container, false);
            btnTravelDriver = v.FindViewById<Button>(Resource.Id.btnTravelDriver);
            btnTravelPassenger = v.FindViewById<Button>(Resource.Id.btnTravelPassenger);
            btnTravelDriver.Click += (sender, e) => controller.SetOffSiteTravelRole(true);
            btnTravelPassenger.Click += (sender, e) => controller.SetOffSiteTravelRole(false);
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

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Skipped when the fragment no longer has an activity; otherwise the redraw moves to
            // the UI thread.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => RefreshState());
            }
        }

        private void RefreshState()
        {
            // Once the controller moves past OffSiteTravelRole both buttons are disabled, so the
            // role can be chosen only in that step.
            var enabled = controller.State.State == ContractJobFormState.StateEnum.OffSiteTravelRole;
            btnTravelDriver.Enabled = enabled;
            btnTravelPassenger.Enabled = enabled;
        }
    }
}
