/*
 * Collects the closing details of a job wizard: finish time, printed name, the employee signature
 * and an optional customer signature, and whether the job is complete. It then either saves the
 * job or completes it. OnCreateView inflates and wires the controls, and Init must come after it,
 * because Init calls RefreshState, which writes controller state into those controls.
 * FormStateChanged and OnResume refresh the controls again. Signatures are captured by a separate
 * activity, and the byte array it returns comes back through OnActivityResult into controller
 * state. Finishing a complete job first runs the failed-test checks and then hands completion to
 * the JobWizardTaskFragment; an incomplete job is saved as it is.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using Orientation = Android.Widget.Orientation;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    /// <summary>
    /// This is the standard finish fragment, that has all of the signture stuff
    /// </summary>
    class FinishFragment : Fragment
    {
        /// <summary>
        /// Fetched in OnCreateView; its option flags decide the two-signature layout and which
        /// completion controls are shown.
        /// </summary>
        protected Core.Session session;
        Button btnFinish;
        Button btnCustomerSignature;
        Button btnEmployeeSignature;
        ImageView imgCustomerSignature;
        ImageView imgEmployeeSignature;
        TextView txtTime;
        EditText txtPrintedName;
        RadioButton radCompleteYes;
        RadioButton radCompleteNo;
        View layCompleteControls;

        protected JobWizardController controller;
        /// <summary>
        /// Codes 0 and 1 tell the two signature results apart in OnActivityResult. Code 2 is
        /// protected for a subclass, since this class passes it on to the base handler.
        /// </summary>
        private const int RequestCodeCustomerSignature = 0;
        private const int RequestCodeEmployeeSignature = 1;
        protected const int RequestCodeCreateEmail = 2;

        //--------------------------------------------------------------------------------
        public void Init(JobWizardController controller)
        {
            // The handler is attached only when the controller changes, so repeated Init calls
            // with the same controller subscribe once.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            this.controller = controller;
            // Each Init stamps a new finish time before the screen is refreshed to show it.
            this.controller.UpdateFinishTime();

            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The session is read before SetupControls runs, because SetupControls needs its
            // TwoSignatures option.
            session = SessionLocator.GetSession(false);
            var listView = inflater.Inflate(Resource.Layout.job_wizard_finish, container, false);

            // The controls are bound here, so OnPause, Init and RefreshState all depend on this
            // having run first.
            SetupControls(listView);

            return listView;
        }

        //--------------------------------------------------------------------------------
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        //--------------------------------------------------------------------------------
        public override void OnResume()
        {
            base.OnResume();

            RefreshState();
        }

        //--------------------------------------------------------------------------------
        public override void OnPause()
        {
            base.OnPause();
            // Copies the typed printed name into state before saving, because typing alone does
            // not update state.
            UpdateStateTextProperty();
            controller.SaveState();
        }

        //--------------------------------------------------------------------------------
        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        //--------------------------------------------------------------------------------
        public override void OnActivityResult(int requestCode, [GeneratedEnum]Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case RequestCodeCustomerSignature:
                    // Each signature code goes to its own handler; any other code falls through to
                    // the base class.
                    HandleCustomerSignature(resultCode, data);
                    break;
                case RequestCodeEmployeeSignature:
                    HandleEmployeeSignature(resultCode, data);
                    break;
                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        //--------------------------------------------------------------------------------
        private void HandleCustomerSignature(Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                // The capture activity returns the drawn signature under the Image extra.
                byte[] image = data.GetByteArrayExtra("Image");

                controller.State.CustomerSignature = image;
            }
            else
            {
                // A cancelled or failed capture clears any earlier customer signature rather than
                // keeping it.
                controller.State.CustomerSignature = null;
            }

            // The refresh swaps the signature button for the image, or back again when the
            // signature was cleared.
            RefreshState();
        }

        //--------------------------------------------------------------------------------
        private void HandleEmployeeSignature(Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                byte[] image = data.GetByteArrayExtra("Image");

                controller.State.EmployeeSignature = image;
            }
            else
            {
                // As with the customer signature, any result other than Ok removes the stored
                // employee signature.
                controller.State.EmployeeSignature = null;
            }

            RefreshState();
        }

        //--------------------------------------------------------------------------------
        private void SetupControls(View v)
        {
            // With no view, every control field stays unset.
            if (v != null)
            {
                btnCustomerSignature = v.FindViewById<Button>(Resource.Id.btnCustomerSignature);
                btnEmployeeSignature = v.FindViewById<Button>(Resource.Id.btnEmployeeSignature);
                btnFinish = v.FindViewById<Button>(Resource.Id.btnFinish);

                imgCustomerSignature = v.FindViewById<ImageView>(Resource.Id.imgCustomerSignature);
                imgEmployeeSignature = v.FindViewById<ImageView>(Resource.Id.imgEmployeeSignature);
                txtTime = v.FindViewById<TextView>(Resource.Id.txtTime);
                txtPrintedName = v.FindViewById<EditText>(Resource.Id.txtPrintedName);

                // The printed name reaches state when the field loses focus or the keyboard Done
                // action fires. It is also copied before signature capture, before completion and
                // on pause.
                txtPrintedName.EditorAction += TxtPrintedName_EditorAction;
                txtPrintedName.FocusChange += TxtPrintedName_FocusChange;

                radCompleteNo = v.FindViewById<RadioButton>(Resource.Id.radCompleteNo);
                radCompleteYes = v.FindViewById<RadioButton>(Resource.Id.radCompleteYes);
                layCompleteControls = v.FindViewById(Resource.Id.layCompleteControls);

                btnCustomerSignature.Click += btnCustomerSignature_Click;
                btnEmployeeSignature.Click += btnEmployeeSignature_Click;
                btnFinish.Click += btnFinish_Click;

                imgCustomerSignature.Click += imgCustomerSignature_Click;
                imgEmployeeSignature.Click += imgEmployeeSignature_Click;

                radCompleteNo.Click += RadCompleteNo_Click;
                radCompleteYes.Click += RadCompleteYes_Click;

                // With two signatures, the employee button is relabelled as the office signature
                // and the customer button is shown; otherwise the customer button keeps its layout
                // visibility.
                if (session.MobileSystemOptions.TwoSignatures)
                {
                    btnEmployeeSignature.Text = Resources.GetString(Resource.String.office_signature);
                    btnCustomerSignature.Visibility = ViewStates.Visible;
                }
            }
        }

        private void TxtPrintedName_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                UpdateStateTextProperty();
            }
        }

        private void TxtPrintedName_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                UpdateStateTextProperty();
            }
        }

        private void UpdateStateTextProperty()
        {
            // Blank text is not copied, so clearing the field keeps the earlier printed name in
            // state, and the next refresh writes that name back into the field.
            if (!string.IsNullOrWhiteSpace(txtPrintedName.Text))
            {
                controller.State.PrintedName = txtPrintedName.Text;
            }
        }

        //--------------------------------------------------------------------------------
        private void imgCustomerSignature_Click(object sender, EventArgs e)
        {
            ShowCustomerSignature();
        }

        //--------------------------------------------------------------------------------
        private void imgEmployeeSignature_Click(object sender, EventArgs e)
        {
            ShowEmployeeSignature();
        }

        protected virtual void btnFinish_Click(object sender, EventArgs e)
        {
            // A complete job goes through the failed-test checks; an incomplete one is saved as a
            // partial job without any checks.
            if (controller.State.Complete)
            {
                CompleteJobWithTestChecks();
            }
            else
            {
                controller.SaveJob();
            }
        }

        protected void CompleteJob(bool closeOnFinish = false)
        {
            UpdateStateTextProperty();

            // This local controller is the task fragment found under the "JobWizardTaskFragment"
            // tag, not the wizard controller field. It performs the completion using the session
            // and the closeOnFinish flag.
            var controller = Support.TaskFragment.GetFragment<JobWizardTaskFragment>(Activity.FragmentManager, "JobWizardTaskFragment");
            controller.CompleteJob(session, closeOnFinish);
        }

        private void btnCustomerSignature_Click(object sender, EventArgs e)
        {
            // The printed name is stored first because opening the capture activity pauses this
            // fragment.
            UpdateStateTextProperty();
            ShowCustomerSignature();
        }

        private void btnEmployeeSignature_Click(object sender, EventArgs e)
        {
            UpdateStateTextProperty();
            ShowEmployeeSignature();
        }

        private void RadCompleteYes_Click(object sender, EventArgs e)
        {
            // Marks the job complete in the controller and gives the finish button the complete
            // label; the No button does the reverse and sets the partial-finish label.
            controller.SetComplete(true);
            btnFinish.Text = Resources.GetString(Resource.String.complete);
        }

        private void RadCompleteNo_Click(object sender, EventArgs e)
        {
            controller.SetComplete(false);
            btnFinish.Text = Resources.GetString(Resource.String.finish_partial);
        }

        //--------------------------------------------------------------------------------
        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => { RefreshState(); });
            }
        }

        //--------------------------------------------------------------------------------
        private void RefreshState()
        {
            ShowOrHideSignatures();

            // Shows the finish time as the short date, a space, then the short time.
            txtTime.Text = controller.State.FinishTime.ToShortDateString() + " " + controller.State.FinishTime.ToShortTimeString();

            // A finished job cannot be finished again from this screen.
            btnFinish.Enabled = !controller.State.Finished;

            txtPrintedName.Text = controller.State.PrintedName;

            if(controller.session.IsCorporate)
            {
                // For corporate sessions, when any allocation is recharged and the
                // CompleteWorkshopJob option is set, the job is forced incomplete, No is checked
                // and both radio buttons are disabled. The user can then only finish partially.
                if (controller.State.Allocations.Any(a => a.Recharge) && session.MobileSystemOptions.CompleteWorkshopJob)
                {
                    controller.State.Complete = false;
                    radCompleteNo.Checked = true;

                    radCompleteNo.Enabled = false;
                    radCompleteYes.Enabled = false;
                }
            }

            // Completeness decides both the checked radio button and whether the completion
            // controls show. They always show for a complete job, and for an incomplete one only
            // when SignatureAndEmailForIncompleteJobs is on.
            if(controller.State.Complete)
            {
                radCompleteYes.Checked = true;
                layCompleteControls.Visibility = ViewStates.Visible;
            }
            else 
            {
                if (session.MobileSystemOptions.SignatureAndEmailForIncompleteJobs)
                {
                    radCompleteNo.Checked = true;
                    layCompleteControls.Visibility = ViewStates.Visible;
                }
                else
                {
                    radCompleteNo.Checked = true;
                    layCompleteControls.Visibility = ViewStates.Gone;
                }               
            }
        }

        //--------------------------------------------------------------------------------
        private void ShowCustomerSignature()
        {
            Intent intent = new Intent(Activity, typeof(SignatureCapture.SignatureCapture));
            // The current signature is passed in so the capture screen can start from it; the
            // result returns under code 0 to HandleCustomerSignature.
            intent.PutExtra("Image", controller.State.CustomerSignature);
            intent.PutExtra("TextKey", controller.GetSignatureText());
            StartActivityForResult(intent, RequestCodeCustomerSignature);
        }

        //--------------------------------------------------------------------------------
        private void ShowEmployeeSignature()
        {
            Intent intent = new Intent(Activity, typeof(SignatureCapture.SignatureCapture));
            // Works like the customer capture but under code 1, which is handled by
            // HandleEmployeeSignature.
            intent.PutExtra("Image", controller.State.EmployeeSignature);
            intent.PutExtra("TextKey", controller.GetSignatureText());
            StartActivityForResult(intent, RequestCodeEmployeeSignature);
        }

        //--------------------------------------------------------------------------------
        private void ShowOrHideSignatures()
        {
            // A stored signature is shown as an image and its capture button is hidden; without
            // one, the button shows. Tapping the image reopens capture.
            if (controller.State.EmployeeSignature != null)
            {
                ImageHelper.SetImageViewFromBytes(imgEmployeeSignature, controller.State.EmployeeSignature);
                imgEmployeeSignature.Visibility = ViewStates.Visible;
                btnEmployeeSignature.Visibility = ViewStates.Gone;
            }
            else
            {
                btnEmployeeSignature.Visibility = ViewStates.Visible;
                imgEmployeeSignature.Visibility = ViewStates.Gone;
            }

            // The customer signature controls are updated only when two signatures are configured.
            if (session.MobileSystemOptions.TwoSignatures)
            {
                if (controller.State.CustomerSignature != null)
                {
                    ImageHelper.SetImageViewFromBytes(imgCustomerSignature, controller.State.CustomerSignature);
                    imgCustomerSignature.Visibility = ViewStates.Visible;
                    btnCustomerSignature.Visibility = ViewStates.Gone;
                }
                else
                {
                    btnCustomerSignature.Visibility = ViewStates.Visible;
                    imgCustomerSignature.Visibility = ViewStates.Gone;
                }
            }
        }

        protected virtual void CompleteJobWithTestChecks()
        {
            // Reset first so an override accepted on an earlier attempt is not reused.
            controller.State.OverrideFailedTests = false;

            // The returned text is empty when nothing blocks completion; otherwise it is test text
            // followed by a three-character marker.
            string failedTest = controller.CreateFailedTestOverride();

            if (failedTest.Length == 0)
            {
                CompleteJob();
            }
            else
            {
                // "*W*" refuses completion and only shows a message. "*F*" asks yes or no, and yes
                // sets OverrideFailedTests before completing. For example, "T1, T2*F*" shows the
                // list prompt followed by "T1, T2". Any other ending does nothing.
                if (failedTest.Substring(failedTest.Length - 3) == "*W*")
                {
                    DialogHelper.ShowMessage(Activity, Activity.GetString(Resource.String.cannot_complete), Activity.GetString(Resource.String.exist_unresolved_test) + failedTest.Substring(0, failedTest.Length - 3));
                }
                else if (failedTest.Substring(failedTest.Length - 3) == "*F*")
                {
                    DialogHelper.ShowYesNo(Activity, Activity.GetString(Resource.String.cannot_complete), Activity.GetString(Resource.String.exist_unresolved_list_test) + failedTest.Substring(0, failedTest.Length - 3), (x, y) =>
                    {
                        controller.State.OverrideFailedTests = true;
                        CompleteJob();
                    }, (x, y) => { });
                }
            }
        }
    }
}
