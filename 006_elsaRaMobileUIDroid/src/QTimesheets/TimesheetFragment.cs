/*
 * Shows the day's work, break and travel hours with notes and signatures from the operator and the
 * customer, and completes the timesheet. Notes and signatures can be changed only in the Timesheet
 * form state. In any other state the notes are disabled and the signature screen opens read-only.
 * Typed notes reach the state through UpdateState on pause and before completing, while signatures
 * come back through OnActivityResult, routed by request code. Each change is redrawn through
 * FormStateChanged on the UI thread.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.QTimesheets;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.SignatureCapture;

namespace elsaRa.Mobile.UI.Droid.QTimesheets
{
    /// <summary>
    /// The day's hours with the operator's and customer's notes and signatures; completing it
    /// hands the timesheet to the controller's checks.
    /// </summary>
    class TimesheetFragment : Fragment
    {
        /// <summary>
        /// The two request codes tell OnActivityResult which signature property receives the
        /// captured image.
        /// </summary>
        private const int RequestCodeOperatorSignature = 1;
        private const int RequestCodeCustomerSignature = 2;

        private ContractJobController controller;

        private TextView lblWorkHours;
        private TextView lblBreakHours;
        private TextView lblTravelHours;
        private EditText txtOperatorNotes;
        private EditText txtCustomerNotes;
        private Button btnOperatorSignature;
        private Button btnCustomerSignature;
        private Button btnCompleteTimesheet;

        public void Init(ContractJobController controller)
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
            View v = inflater.Inflate(Resource.Layout.qtimesheets_timesheet, container, false);
            lblWorkHours = v.FindViewById<TextView>(Resource.Id.lblWorkHours);
            lblBreakHours = v.FindViewById<TextView>(Resource.Id.lblBreakHours);
            lblTravelHours = v.FindViewById<TextView>(Resource.Id.lblTravelHours);
            txtOperatorNotes = v.FindViewById<EditText>(Resource.Id.txtOperatorNotes);
            txtCustomerNotes = v.FindViewById<EditText>(Resource.Id.txtCustomerNotes);
            btnOperatorSignature = v.FindViewById<Button>(Resource.Id.btnOperatorSignature);
            btnCustomerSignature = v.FindViewById<Button>(Resource.Id.btnCustomerSignature);
            btnCompleteTimesheet = v.FindViewById<Button>(Resource.Id.btnCompleteTimesheet);
            // The signature is read when the button is pressed, so the capture screen opens with
            // the current image.
            btnOperatorSignature.Click += (sender, e) => ShowSignature(RequestCodeOperatorSignature, controller.State.OperatorTimesheetSignature);
            btnCustomerSignature.Click += (sender, e) => ShowSignature(RequestCodeCustomerSignature, controller.State.CustomerTimesheetSignature);
            btnCompleteTimesheet.Click += btnCompleteTimesheet_Click;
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

        public override void OnPause()
        {
            base.OnPause();
            // Opening a signature screen pauses this one, so typed notes are stored before the
            // result's refresh writes the state back into the boxes.
            UpdateState();
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Results that were cancelled, or that belong to another request, go to the base
            // handler untouched.
            if (resultCode != Result.Ok || (requestCode != RequestCodeOperatorSignature && requestCode != RequestCodeCustomerSignature))
            {
                base.OnActivityResult(requestCode, resultCode, data);
                return;
            }

            byte[] signature = data.GetByteArrayExtra(SignatureCaptureKeys.Image);
            if (requestCode == RequestCodeOperatorSignature)
            {
                controller.State.OperatorTimesheetSignature = signature;
            }
            else
            {
                controller.State.CustomerTimesheetSignature = signature;
            }

            // The refresh this raises turns the matching signature button to its pressed
            // background.
            controller.RaiseFormStateChanged();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void btnCompleteTimesheet_Click(object sender, EventArgs e)
        {
            // Notes are copied first so the controller checks the text that is on screen now.
            UpdateState();
            controller.CompleteTimesheet();
        }

        private void ShowSignature(int requestCode, byte[] signature)
        {
            Intent intent = new Intent(Activity, typeof(SignatureCapture.SignatureCapture));
            intent.PutExtra(SignatureCaptureKeys.Image, signature);
            intent.PutExtra(SignatureCaptureKeys.TextKey, "");
            // Outside the Timesheet state a signature can be viewed but not changed.
            if (!IsEditable())
            {
                intent.PutExtra(SignatureCaptureKeys.ReadOnly, true);
            }

            StartActivityForResult(intent, requestCode);
        }

        private bool IsEditable()
        {
            // The one editing rule: only the Timesheet state allows changes, and RefreshState,
            // UpdateState and ShowSignature all follow it.
            return controller.State.State == ContractJobFormState.StateEnum.Timesheet;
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
            var editable = IsEditable();

            // Hours show with two decimals; for example, 7.5 shows as "7.50" and 8 as "8.00".
            lblWorkHours.Text = state.WorkHours.ToString("0.00");
            lblBreakHours.Text = state.BreakHours.ToString("0.00");
            lblTravelHours.Text = state.TravelHours.ToString("0.00");
            txtOperatorNotes.Text = state.OperatorTimesheetNotes;
            txtCustomerNotes.Text = state.CustomerTimesheetNotes;
            txtOperatorNotes.Enabled = editable;
            txtCustomerNotes.Enabled = editable;
            // Completing is possible only while editable, so in any other state the timesheet
            // cannot be completed again.
            btnCompleteTimesheet.Enabled = editable;
            btnOperatorSignature.SetBackgroundResource(state.OperatorTimesheetSignature != null ? Resource.Drawable.button_background_pressed : Resource.Drawable.button_background);
            btnCustomerSignature.SetBackgroundResource(state.CustomerTimesheetSignature != null ? Resource.Drawable.button_background_pressed : Resource.Drawable.button_background);
        }

        private void UpdateState()
        {
            // When not editable the boxes are disabled and only show the stored notes, so copying
            // is skipped and the state keeps its notes.
            if (IsEditable())
            {
                controller.State.OperatorTimesheetNotes = txtOperatorNotes.Text;
                controller.State.CustomerTimesheetNotes = txtCustomerNotes.Text;
            }
        }
    }
}
