/*
 * Shows two buttons that report the job as complete or not complete to the ContractJobController,
 * and enables them only while the controller's state is CompleteJob. The host activity calls Init
 * from OnActivityCreated, and after that the controller's FormStateChanged event keeps the buttons
 * in step on the UI thread.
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
    /// The primary user says whether the job on site is complete or not.
    /// </summary>
    class CompleteJobFragment : Fragment
    {
        private ContractJobController controller;

        private Button btnJobComplete;
        private Button btnJobNotComplete;

        public void Init(ContractJobController controller)
        {
            // The handler is attached only for a new controller, so a repeated Init with the same
            // one does not subscribe twice.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.qtimesheets_complete_job, container, false);
            btnJobComplete = v.FindViewById<Button>(Resource.Id.btnJobComplete);
            btnJobNotComplete = v.FindViewById<Button>(Resource.Id.btnJobNotComplete);
            btnJobComplete.Click += (sender, e) => controller.CompleteJob(true);
            btnJobNotComplete.Click += (sender, e) => controller.CompleteJob(false);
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
                // Detaching stops the controller, which is kept across activity recreation, from
                // calling into this destroyed fragment.
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => RefreshState());
            }
        }

        private void RefreshState()
        {
            // In any other state both buttons are disabled, so the answer can only be given at
            // this step.
            var enabled = controller.State.State == ContractJobFormState.StateEnum.CompleteJob;
            btnJobComplete.Enabled = enabled;
            btnJobNotComplete.Enabled = enabled;
        }
    }
}
