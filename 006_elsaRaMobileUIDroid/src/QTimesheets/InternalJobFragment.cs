/*
 * Edits one internal job: its type, the target number found by a search for that type, the cost
 * group, cost, notes and signature, plus timing and saving. Typed text stays in the boxes until
 * UpdateState copies it into the InternalJobController's state. RefreshState writes the state back
 * into every field, so each action that can lead to a refresh calls UpdateState first, or the
 * typed text would be overwritten. Changes come back through FormStateChanged and are redrawn on
 * the UI thread. Saving as in progress or as complete closes the activity only when the controller
 * accepts the job.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.Core.QTimesheets;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.SignatureCapture;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
    /// <summary>
    /// An internal job: its type and target (contract, sales order, item or the user), the cost
    /// group, cost or timed hours, notes and signature; saved as in progress or complete.
    /// </summary>
    class InternalJobFragment : Fragment
    {
        /// <summary>
        /// Marks a result as coming from the signature screen when it arrives in OnActivityResult.
        /// </summary>
        private const int RequestCodeSignature = 1;

        private InternalJobController controller;

        private Spinner spnJobType;
        private EditText txtTarget;
        private Button btnSearchTarget;
        private EditText txtCostGroup;
        private Button btnSearchCostGroup;
        private EditText txtCost;
        private Button btnStartJob;
        private Button btnStopJob;
        private EditText txtNotes;
        private Button btnSignature;
        private Button btnSaveJob;
        private Button btnCompleteJob;

        public void Init(InternalJobController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // The spinner is filled before RefreshState, which selects an item by casting the job
            // type to an index, so spinner positions and job type values must line up one to one.
            spnJobType.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, controller.GetJobTypes());
            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.qtimesheets_internal_job, container, false);
            spnJobType = v.FindViewById<Spinner>(Resource.Id.spnJobType);
            txtTarget = v.FindViewById<EditText>(Resource.Id.txtTarget);
            btnSearchTarget = v.FindViewById<Button>(Resource.Id.btnSearchTarget);
            txtCostGroup = v.FindViewById<EditText>(Resource.Id.txtCostGroup);
            btnSearchCostGroup = v.FindViewById<Button>(Resource.Id.btnSearchCostGroup);
            txtCost = v.FindViewById<EditText>(Resource.Id.txtCost);
            btnStartJob = v.FindViewById<Button>(Resource.Id.btnStartJob);
            btnStopJob = v.FindViewById<Button>(Resource.Id.btnStopJob);
            txtNotes = v.FindViewById<EditText>(Resource.Id.txtNotes);
            btnSignature = v.FindViewById<Button>(Resource.Id.btnSignature);
            btnSaveJob = v.FindViewById<Button>(Resource.Id.btnSaveJob);
            btnCompleteJob = v.FindViewById<Button>(Resource.Id.btnCompleteJob);

            spnJobType.ItemSelected += spnJobType_ItemSelected;
            btnSearchTarget.Click += btnSearchTarget_Click;
            btnSearchCostGroup.Click += (sender, e) => controller.SearchForCostGroup(txtCostGroup.Text);
            btnStartJob.Click += (sender, e) => controller.StartJob();
            btnStopJob.Click += (sender, e) => controller.StopJob();
            btnSignature.Click += btnSignature_Click;
            btnSaveJob.Click += (sender, e) => SaveJob(false);
            btnCompleteJob.Click += (sender, e) => SaveJob(true);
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

        /// <summary>
        /// Leaving the screen, which also happens when the signature screen opens, first copies the
        /// typed fields into state and then has the controller save that state.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            UpdateState();
            controller.SaveState();
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only an accepted result from this fragment's signature request is taken; cancelled
            // or other results go to the base handler.
            if (requestCode == RequestCodeSignature && resultCode == Result.Ok)
            {
                // RaiseFormStateChanged below leads to RefreshState, which rewrites the text boxes
                // from state, so the typed values are stored first.
                UpdateState();
                controller.State.Signature = data.GetByteArrayExtra(SignatureCaptureKeys.Image);
                controller.RaiseFormStateChanged();
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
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

        private void spnJobType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Position and job type are compared as the same number; when they already agree, as
            // after RefreshState selects the current type, SetJobType is not called again.
            if (e.Position != (int)controller.State.JobType)
            {
                UpdateState();
                controller.SetJobType(e.Position);
            }
        }

        private void btnSearchTarget_Click(object sender, EventArgs e)
        {
            // The target box is not copied into state; its text goes only to the search, and the
            // state's number for the chosen type comes back through RefreshState.
            UpdateState();
            // Employee and any other type have no search branch, so the click does nothing for
            // them; RefreshState also disables this button for Employee.
            switch (controller.State.JobType)
            {
                case QTimesheetsInternalJob.JobTypeEnum.Contract:
                    controller.SearchForContract(txtTarget.Text);
                    break;
                case QTimesheetsInternalJob.JobTypeEnum.SalesOrder:
                    controller.SearchForOrder(txtTarget.Text);
                    break;
                case QTimesheetsInternalJob.JobTypeEnum.Item:
                    controller.SearchForItem(txtTarget.Text);
                    break;
            }
        }

        private void btnSignature_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(SignatureCapture.SignatureCapture));
            // The stored signature is sent so the capture screen can show it, and the result
            // returns under RequestCodeSignature.
            intent.PutExtra(SignatureCaptureKeys.Image, controller.State.Signature);
            intent.PutExtra(SignatureCaptureKeys.TextKey, "");
            StartActivityForResult(intent, RequestCodeSignature);
        }

        private void SaveJob(bool complete)
        {
            UpdateState();
            // The activity closes only when the controller reports the save succeeded; otherwise
            // the form stays open with its data.
            if (controller.SaveJob(complete))
            {
                Activity.Finish();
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
            var state = controller.State;

            spnJobType.SetSelection((int)state.JobType);
            // The target box shows the contract, sales order or item number for those types, and
            // the employee for any other type.
            switch (state.JobType)
            {
                case QTimesheetsInternalJob.JobTypeEnum.Contract:
                    txtTarget.Text = state.ContNo;
                    break;
                case QTimesheetsInternalJob.JobTypeEnum.SalesOrder:
                    txtTarget.Text = state.SalesOrderNo;
                    break;
                case QTimesheetsInternalJob.JobTypeEnum.Item:
                    txtTarget.Text = state.ItemNo;
                    break;
                default:
                    txtTarget.Text = state.Employee;
                    break;
            }

            txtCostGroup.Text = state.CostGroupCode;
            txtCost.Text = state.Cost;
            txtNotes.Text = state.Notes;

            // A completed job disables every action; while open, Start works only while TimeState
            // is Intial and Stop only once it is Started, so each can be pressed only in its own
            // step.
            var open = state.State != InternalJobFormState.StateEnum.Completed;
            txtTarget.Enabled = open && state.JobType != QTimesheetsInternalJob.JobTypeEnum.Employee;
            btnSearchTarget.Enabled = txtTarget.Enabled;
            btnStartJob.Enabled = open && state.TimeState == InternalJobFormState.TimeStateEnum.Intial;
            btnStopJob.Enabled = open && state.TimeState == InternalJobFormState.TimeStateEnum.Started;
            btnSaveJob.Enabled = open;
            btnCompleteJob.Enabled = open;
            // The pressed background marks that a signature is already stored.
            btnSignature.SetBackgroundResource(state.Signature != null ? Resource.Drawable.button_background_pressed : Resource.Drawable.button_background);
        }

        private void UpdateState()
        {
            // Only cost group, cost and notes are copied; the job type, target and signature reach
            // the state through the controller or OnActivityResult.
            controller.State.CostGroupCode = txtCostGroup.Text;
            controller.State.Cost = txtCost.Text;
            controller.State.Notes = txtNotes.Text;
        }
    }
}
