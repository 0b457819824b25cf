/*
 * Shows a fitter booking job's on-site and off-site times. It lets the user move the off-site time
 * by a chosen step, pick it from a time picker, or say whether a signature is available, and
 * passes each change to a FitterBookingJobController. The host activity supplies that controller
 * through IFragmentActivity.InitializeFragment, which calls Init from OnActivityCreated. Init
 * subscribes to FormStateChanged and draws the times. Click handlers only call controller setters.
 * The labels are rewritten by RefreshState whenever the controller raises FormStateChanged. On
 * pause the controller's state is saved, and the subscription is removed on destroy.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    class FitterBookingOffsiteFragment : Fragment
    {
        /// <summary>
        /// Supplied by the host through Init and null until then; OnPause and every click handler
        /// dereference it.
        /// </summary>
        private FitterBookingJobController controller;

        private Button btnOnSiteMinus;
        private TextView txtOnSite;

        private Button btnOffSitePlus;
        private Button btnOffSiteMinus;
        private TextView txtOffSite;
        private Button btnOnSitePlus;
         

        /// <summary>
        /// Step size for the off-site minus and plus buttons, read by GetSelectedMinutes as 5, 15,
        /// 30 or 60 minutes.
        /// </summary>
        private RadioButton rad5;
        private RadioButton rad15;
        private RadioButton rad30;
        private RadioButton rad60;

        /// <summary>
        /// Clicking either one reports signature availability to the controller.
        /// </summary>
        private RadioButton radSignatureNo;
        private RadioButton radSignatureYes;

        public FitterBookingOffsiteFragment()
        {
        }

        /// <summary>
        /// Runs from OnActivityCreated, after OnCreateView, so the views RefreshState writes
        /// already exist. The reference check keeps a repeat call with the same controller from
        /// adding a second FormStateChanged handler, which would refresh twice per change.
        /// </summary>
        public void Init(FitterBookingJobController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged +=
                    controller_FormStateChanged;
            }
            // Draws at once, because the controller may already hold state before it raises any
            // FormStateChanged.
            RefreshState();
        }

        public override View OnCreateView(
            LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            View v = inflater.Inflate(Resource.Layout.FitterBookingOffsite, container, false);

            SetupControls(v);
            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // A host that doesn't implement IFragmentActivity never calls Init, leaving controller
            // null.
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            // UpdateState runs before SaveState so anything copied from the views is in the state
            // that gets saved.
            UpdateState();
            controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Guards against a fragment destroyed before Init ever ran.
            if (controller != null)
            {
                controller.FormStateChanged -=
                    controller_FormStateChanged;
            }
        }

        private void SetupControls(View v)
        {
            btnOnSiteMinus = v.FindViewById<Button>(Resource.Id.onSiteMinus);
            txtOnSite = v.FindViewById<TextView>(Resource.Id.onSiteTime);

            btnOffSiteMinus = v.FindViewById<Button>(Resource.Id.offSiteMinus);
            txtOffSite = v.FindViewById<TextView>(Resource.Id.offSiteTime);
            btnOnSitePlus = v.FindViewById<Button>(Resource.Id.onSitePlus);
            btnOffSitePlus = v.FindViewById<Button>(Resource.Id.offSitePlus);

            rad5 = v.FindViewById<RadioButton>(Resource.Id.rad5);
            rad15 = v.FindViewById<RadioButton>(Resource.Id.rad15);
            rad30 = v.FindViewById<RadioButton>(Resource.Id.rad30);
            rad60 = v.FindViewById<RadioButton>(Resource.Id.rad60);

            radSignatureNo = v.FindViewById<RadioButton>(Resource.Id.radSignatureNo);
            radSignatureYes = v.FindViewById<RadioButton>(Resource.Id.radSignatureYes);

            btnOffSiteMinus.Click += btnOffSiteMinus_Click;
            btnOffSitePlus.Click += btnOffSitePlus_Click;

            radSignatureNo.Click += radSignatureNo_Click;
            radSignatureYes.Click += radSignatureYes_Click;

            txtOffSite.Click += txtOffSite_Click;
        }
        

        void controller_FormStateChanged(
            object sender, FitterBookingJobController.StateChangeEventArgs e)
        {
            // After the fragment is detached Activity is null and the refresh is skipped.
            // RunOnUiThread is used because views may only be touched on the UI thread, while the
            // event can be raised from work run through a task fragment.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                    {
                        RefreshState();
                    });
            }
        }

        private void txtOffSite_Click(object sender, EventArgs e)
        {
            // The picker starts at the current off-site time, and the chosen time comes back
            // through SetOffsiteTime.
            new TimePickerFragment(
                this.controller.State.OffSiteTime,
                new Action<DateTime>(SetOffsiteTime)).Show(
                this.FragmentManager, "TimePicker");
        }

        private void SetOffsiteTime(DateTime time)
        {
            this.controller.SetOffsiteTime(time);
        }

        private void btnOffSiteMinus_Click(object sender, EventArgs e)
        {
            // Example: 10:00 with the 15 button checked becomes 09:45. With no step checked the
            // offset is 0 and the same time is set again.
            var selected = this.controller.State.OffSiteTime.AddMinutes(this.GetSelectedMinutes(true));
            this.controller.SetOffsiteTime(selected);
        }

        private void btnOffSitePlus_Click(object sender, EventArgs e)
        {
            var selected = this.controller.State.OffSiteTime.AddMinutes(this.GetSelectedMinutes(false));
            this.controller.SetOffsiteTime(selected);
        }

        /// <summary>
        /// Checks the buttons in the order 5, 15, 30, 60 and takes the first checked one, or 0 if
        /// none is checked. The result is negated when negative is true, so 30 with negative true
        /// gives -30.
        /// </summary>
        private int GetSelectedMinutes(bool negative)
        {
            int changeInMins = 0;

            if (this.rad5.Checked)
            {
                changeInMins = 5;
            }
            else if (this.rad15.Checked)
            {
                changeInMins = 15;
            }
            else if (this.rad30.Checked)
            {
                changeInMins = 30;
            }
            else if (this.rad60.Checked)
            {
                changeInMins = 60;
            }

            if (negative) changeInMins *= -1;

            return changeInMins;
        }

        private void radSignatureYes_Click(object sender, EventArgs e)
        {
            this.controller.SetSignatureAvailable(true);
        }

        private void radSignatureNo_Click(object sender, EventArgs e)
        {
            this.controller.SetSignatureAvailable(false);
        }

        /// <summary>
        /// Only the two time labels are written, each formatted with the current culture's short
        /// time pattern.
        /// </summary>
        private void RefreshState()
        {
            var state = controller.State;

            TextViewHelper.SetTextAsLink(txtOnSite,
                state.OnSiteTime.ToShortTimeString());
            TextViewHelper.SetTextAsLink(txtOffSite,
                state.OffSiteTime.ToShortTimeString());
        }

        private void UpdateState()
        {
        }
    }
}
