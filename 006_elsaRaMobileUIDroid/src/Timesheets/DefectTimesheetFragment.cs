/*
 * Hosts the checklist for a timesheet entry, which can be edited and saved only while the entry's
 * form state is DefectTimesheet. Init ties the fragment to a TimesheetEntryController, listens for
 * its form-state changes and builds the checklist adapter. Saving copies the notes text into the
 * controller state, then runs the controller's SaveDefect through a shared task fragment. Pausing
 * the fragment persists the controller state.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using elsaRa.Mobile.Common;
using elsaRa.Mobile.UI.Droid.Common;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.Core.Timesheets;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using Android.Views;

namespace elsaRa.Mobile.UI.Droid.Timesheets
{
    // Timesheet checklist view
    class DefectTimesheetFragment : DefectFragmentBase<TimesheetEntryController, TimesheetEntryFormState>
    {
        private const int SignatureRequestCode = 1;

        public DefectTimesheetFragment(): base()
        {
        }

        /// <summary>
        /// Keeps the controller state in step with the notes box, since the controller only sees
        /// what is copied here.
        /// </summary>
        protected override void UpdateState()
        {
            controller.State.ChecklistNotes = txtNotes.Text;
        }

        protected override bool AllowEdits()
        {
            // The checklist can be edited only while the form is in the DefectTimesheet state.
            return controller.State.State == TimesheetEntryFormState.StateEnum.DefectTimesheet;
        }

        /// <summary>
        /// UpdateState must run first, so the saved defect holds the notes typed so far, not an
        /// older copy.
        /// </summary>
        protected override void StartSave()
        {
            UpdateState();
            TaskFragment.GetFragment<TimesheetEntryTaskFragment>(Activity.FragmentManager, "TimesheetEntryTaskFragment").ExecuteGenericTask(controller.SaveDefect);
        }

        public void Init(TimesheetEntryController controller)
        {
            // Subscribing only when the controller changes keeps a repeated Init with the same
            // controller from adding a second FormStateChanged handler.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // The adapter is rebuilt on every call, even for the same controller.
            adapter = new TimesheetCheckListAdapter(Activity, this.controller);
            ListAdapter = adapter;

            RefreshState();
        }

        public override void OnPause()
        {
            base.OnPause();
            controller.SaveState();
        }

        //Adapter for the CheckListItems
        class TimesheetCheckListAdapter : CheckListAdapterBase<TimesheetEntryController, TimesheetEntryFormState>
        {
            TimesheetEntryController controller;

            public TimesheetCheckListAdapter(Activity context, TimesheetEntryController controller)
                : base(context, controller)
            {
                this.controller = controller;
            }

            /// <summary>
            /// Uses the same state test as AllowEdits, so item buttons are enabled only while the
            /// checklist can be edited.
            /// </summary>
            protected override void EnableButton(Button button)
            {
                if (controller.State.State == TimesheetEntryFormState.StateEnum.DefectTimesheet)
                {
                    button.Enabled = true;
                }
                else
                {
                    button.Enabled = false;
                }
            }
        }
    }
}
