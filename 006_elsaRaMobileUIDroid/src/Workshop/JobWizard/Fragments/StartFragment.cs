/*
 * Shows the loaded job's header and memo, plus its internal notes for corporate sessions with the
 * internal-notes option, and offers a single button to start the job. Init binds a
 * JobWizardController and subscribes to its FormStateChanged, whose handler redraws on the UI
 * thread; OnDestroy unsubscribes. Once the job has started, the button is disabled and shows the
 * start date and time.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    class StartFragment : Fragment
    {
        /// <summary>
        /// Set by Init. OnPause uses it without a null check, so Init must run before the first
        /// pause.
        /// </summary>
        JobWizardController controller;

        Button btnStart;
        TextView InternalNotes { get; set; }
        TextView InternalNotesLabel { get; set; }

        public void Init(JobWizardController controller)
        {
            // Subscribing only when a different controller arrives stops repeated Init calls from
            // stacking handlers. The redraw below runs on every call.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }
            // Returns without drawing if the view does not exist yet.
            RefreshState();
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.StartLayout, container, false);
            SetupControls(v);
            return v;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Only a host that implements IFragmentActivity gets to set up this fragment here.
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }
        public override void OnPause()
        {
            base.OnPause();
            UpdateState();
            // The controller state is saved each time the fragment leaves the foreground.
            controller.SaveState();
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
                controller.FormStateChanged -= controller_FormStateChanged;
        }

        /// <summary>
        /// Setup Controls.
        /// </summary>
        /// <param name="v"></param>
        void SetupControls(View v)
        {
            btnStart = v.FindViewById<Button>(Resource.Id.btnStart);
            btnStart.Click += btnStart_Click;
        }
        /// <summary>
        /// On start button tapped.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnStart_Click(object sender, EventArgs e)
        {
            // Only asks the controller to start. The button's text and enabled state change only
            // when RefreshState next runs.
            controller.StartJob();
        }
        /// <summary>
        /// On controller's form state changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    RefreshState();
                });
            }
        }
        /// <summary>
        /// Refresh state.
        /// </summary>
        void RefreshState()
        {
            // Does nothing until the fragment's view exists.
            if (this.View != null)
            {
                // Job text fields are filled only once the job has loaded. The start button below
                // is updated either way.
                if (controller.State.JobLoaded)
                {
                    this.View.FindViewById<TextView>(Resource.Id.memo).Text = controller.State.Job.Memo;
                    this.View.FindViewById<TextView>(Resource.Id.list_header).Text = controller.State.Job.FullDesc;
                    InternalNotesLabel = this.View.FindViewById<TextView>(Resource.Id.lbl_InternalNotes);
                    InternalNotes = this.View.FindViewById<TextView>(Resource.Id.txt_InternalNotes);

                    // Internal notes appear only for corporate sessions with
                    // UpdateWSJInternalNotes on. Otherwise the label and text are hidden and the
                    // text is cleared.
                    if (controller.session.IsCorporate && controller.session.MobileSystemOptions.UpdateWSJInternalNotes)
                    {
                        InternalNotesLabel.Visibility = ViewStates.Visible;
                        InternalNotes.Visibility = ViewStates.Visible;
                        InternalNotes.Text = controller.State.Job.InternalNotes;
                    }
                    else
                    {
                        InternalNotesLabel.Visibility = ViewStates.Gone;
                        InternalNotes.Visibility = ViewStates.Gone;
                        InternalNotes.Text = string.Empty;
                    }
                }

                if (!controller.State.Started)
                {
                    btnStart.Enabled = true;
                    btnStart.Text = Activity.Resources.GetString(Resource.String.start_job);
                }
                else //disable start button if job has been started - can't restart a job.
                {
                    // default(DateTime) below means no start time is set. Once it is filled with
                    // Now, later refreshes keep that value.
                    btnStart.Enabled = false;

                    if (controller.State.StartTime == default(DateTime))
                    {
                        //the job has been restored, restore start time
                        controller.State.StartTime = DateTime.Now;
                    }

                    // The label joins three parts with spaces: the txtJobStarted text, then the
                    // short date and short time of StartTime in the current culture.
                    btnStart.Text = string.Format("{0} {1} {2}",
                        Activity.Resources.GetString(Resource.String.txtJobStarted),
                        controller.State.StartTime.ToShortDateString(),
                        controller.State.StartTime.ToShortTimeString());
                }
            }
        }
        void UpdateState()
        {

        }
    }
}
