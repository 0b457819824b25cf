/*
 * Shows and edits the header of one POD, bound to the controller the activity hands it through
 * Init. OnActivityCreated asks the activity to call Init; Init subscribes to the controller and
 * fills the form, and each FormStateChanged after that redraws everything from controller.State
 * through UpdateForm. The typed notes and printed name are copied into the state on pause, before
 * a signature capture and before a save. A drawn signature arrives in OnActivityResult but reaches
 * the controller only in OnResume. Which controls are enabled depends on whether the state is
 * Search, PODLoaded or PODLoadedReadOnly.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.POD;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.POD
{
    /// <summary>
    /// The POD tab: the POD number search, the contract, account and address it belongs to, and
    /// the notes, printed name and signature that Save commits. A signed POD is shown read-only
    /// with its saved values.
    /// </summary>
    internal class PODFragment : Fragment
    {
        private const int SignatureRequestCode = 1;
        private const int AdvancedSearchRequestCode = 2;

        protected Session session;
        protected PODController controller;
        protected ProofOfDelType podType;
        /// <summary>
        /// This is null whenever no returned signature is waiting to be passed on.
        /// </summary>
        protected byte[] newSignature;

        protected SearchPOD serItem;
        protected TextView txtContract;
        protected TextView txtAccount;
        protected TextView txtAccountAddress;
        protected TextView lblAccountAddress;
        protected TextView txtAddress;
        protected TextView txtContact;
        protected TextView txtTelephone;
        protected TextView lblMobile;
        protected TextView txtMobile;
        protected TextView lblEmail;
        protected TextView txtEmail;
        protected TextView lblVatReg;
        protected TextView txtVatReg;
        protected TextView lblInstructions;
        protected TextView txtInstructions;
        protected LinearLayout layOrderedBy;
        protected TextView txtOrdByName;
        protected TextView txtOrdByEmail;
        protected View layDetails1;
        protected View layDetails2;
        protected EditText txtNotes;
        protected EditText txtPrintedName;
        protected CheckBox chkCustom1;
        protected Button btnSignature;
        protected ImageView imgSignature;
        protected Button btnSave;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the view to the container
            // itself.
            var view = inflater.Inflate(Resource.Layout.pod_header, container, false);
            SetupControls(view);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // The controller is unknown until the activity calls Init from InitializeFragment; an
            // activity that is not an IFragmentActivity leaves this fragment uninitialised.
            base.OnActivityCreated(savedInstanceState);
            (Activity as IFragmentActivity)?.InitializeFragment(this);
        }

        /// <summary>
        /// A signature that came back while paused is handed to the controller here, once.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            // This needs the controller; if Init has not run yet, the signature stays pending
            // until a later resume.
            if (newSignature != null && controller != null)
            {
                controller.SetSignature(newSignature);
                newSignature = null;
            }
        }

        /// <summary>
        /// What was typed goes into the state before it is saved.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();

            if (controller != null)
            {
                // UpdateState copies the boxes only in PODLoaded, so a search or read-only form
                // never overwrites the state.
                UpdateState();
                controller.SaveState();
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                // These detach the two handlers Init attached, so a finished fragment no longer
                // redraws or opens the search.
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowAdvancedSearch -= controller_ShowAdvancedSearch;
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == SignatureRequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    // A canceled capture leaves newSignature as it was.
                    newSignature = data.GetByteArrayExtra("Image");
                }
            }
            else if (requestCode == AdvancedSearchRequestCode)
            {
                // The advanced search gives back the chosen POD number, which is then searched.
                if (resultCode == Result.Ok)
                {
                    serItem.Search(data.GetStringExtra(AdvancedSearchBase.ResultKey));
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        public void Init(PODController controller, Session session, ProofOfDelType podType)
        {
            this.session = session;
            this.podType = podType;

            // Handlers are attached once per controller, so a second Init does not double them.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
                this.controller.ShowAdvancedSearch += controller_ShowAdvancedSearch;
            }

            // The search box is initialised on every Init, even with the same controller; only the
            // handler subscription above is guarded.
            serItem.Initialize(controller);
            serItem.SetTextInputNumeric();

            // The custom checkbox appears only for corporate sessions with a non-empty label,
            // which is also its text; otherwise it keeps its layout visibility.
            if (!string.IsNullOrEmpty(session.MobileSystemOptions.CustomCheckBox1) && session.IsCorporate)
            {
                chkCustom1.Visibility = ViewStates.Visible;
                chkCustom1.Text = session.MobileSystemOptions.CustomCheckBox1;
            }

            // This draws the current state at once rather than waiting for the next
            // FormStateChanged.
            UpdateForm();
        }

        protected virtual void SetupControls(View v)
        {
            serItem = v.FindViewById<SearchPOD>(Resource.Id.serItem);
            txtContract = v.FindViewById<TextView>(Resource.Id.txtContract);
            txtAccount = v.FindViewById<TextView>(Resource.Id.txtAccount);
            txtAccountAddress = v.FindViewById<TextView>(Resource.Id.txtAccountAddress);
            lblAccountAddress = v.FindViewById<TextView>(Resource.Id.lblAccountAddress);
            txtAddress = v.FindViewById<TextView>(Resource.Id.txtAddress);
            txtContact = v.FindViewById<TextView>(Resource.Id.txtContact);
            txtTelephone = v.FindViewById<TextView>(Resource.Id.txtTelephone);
            lblMobile = v.FindViewById<TextView>(Resource.Id.lblMobile);
            txtMobile = v.FindViewById<TextView>(Resource.Id.txtMobile);
            lblEmail = v.FindViewById<TextView>(Resource.Id.lblEmail);
            txtEmail = v.FindViewById<TextView>(Resource.Id.txtEmail);
            lblVatReg = v.FindViewById<TextView>(Resource.Id.lblVatReg);
            txtVatReg = v.FindViewById<TextView>(Resource.Id.txtVatReg);
            lblInstructions = v.FindViewById<TextView>(Resource.Id.lblInstructions);
            txtInstructions = v.FindViewById<TextView>(Resource.Id.txtInstructions);
            layOrderedBy = v.FindViewById<LinearLayout>(Resource.Id.layOrderBy);
            txtOrdByName = v.FindViewById<TextView>(Resource.Id.txtOrderedByName);
            txtOrdByEmail = v.FindViewById<TextView>(Resource.Id.txtOrderedByEmail);
            layDetails1 = v.FindViewById(Resource.Id.layDetails1);
            layDetails2 = v.FindViewById(Resource.Id.layDetails2);
            txtNotes = v.FindViewById<EditText>(Resource.Id.txtNotes);
            txtPrintedName = v.FindViewById<EditText>(Resource.Id.txtPrintedName);
            chkCustom1 = v.FindViewById<CheckBox>(Resource.Id.chkCustom1);
            btnSignature = v.FindViewById<Button>(Resource.Id.btnSignature);
            imgSignature = v.FindViewById<ImageView>(Resource.Id.imgSignature);
            btnSave = v.FindViewById<Button>(Resource.Id.btnSave);

            btnSignature.Click += btnSignature_Click;
            imgSignature.Click += btnSignature_Click;
            btnSave.Click += btnSave_Click;
            // The checkbox writes straight into the state, unlike notes and printed name, which
            // UpdateState copies later. Setting Checked in UpdateForm also raises this handler
            // whenever the value changes.
            chkCustom1.CheckedChange += (sender, e) => controller.State.CustomCheckbox1 = chkCustom1.Checked;
        }

        protected virtual void UpdateForm()
        {
            var state = controller.State;

            serItem.Text = state.PodNoString;
            txtContract.Text = state.ContNo;
            txtAccount.Text = state.AccountText;
            txtAccountAddress.Text = state.Address;
            TextViewHelper.SetTextAsLink(txtAddress, state.FullAddress, TextViewHelper.LinkType.Address);
            txtContact.Text = state.Contact;
            txtTelephone.Text = state.Telephone;
            txtMobile.Text = state.Mobile;
            txtEmail.Text = state.Email;
            // The null check lets this line run in Search, when no POD need be loaded.
            txtVatReg.Text = state.ProofOfDel?.VatReg;
            txtOrdByName.Text = state.OrdBy;
            // The ordered-by email comes from the controller, the same call the note email screens
            // use.
            txtOrdByEmail.Text = controller.GetOrdByEmailAddress();

            // A signed POD shows what was saved with it; otherwise what is being entered.
            if (state.State == PODFormState.StateEnum.PODLoadedReadOnly)
            {
                // This branch does not touch chkCustom1, so it keeps whatever it showed before.
                txtNotes.Text = state.ProofOfDel.Notes;
                txtPrintedName.Text = state.ProofOfDel.PrintedName;
                UpdateSignatureImage(state.ProofOfDel.Signature);
            }
            else
            {
                txtNotes.Text = state.Notes;
                txtPrintedName.Text = state.PrintedName;
                chkCustom1.Checked = state.CustomCheckbox1;
                UpdateSignatureImage(state.Signature);
            }

            EnableControls();
            ShowPanels();
        }

        protected void EnableControls()
        {
            // Only PODLoaded is editable, and the search box works only in Search; in
            // PODLoadedReadOnly every control set here is disabled.
            var editable = controller.State.State == PODFormState.StateEnum.PODLoaded;

            serItem.Enabled = controller.State.State == PODFormState.StateEnum.Search;
            txtNotes.Enabled = editable;
            txtPrintedName.Enabled = editable;
            chkCustom1.Enabled = editable;
            btnSignature.Enabled = editable;
            btnSave.Enabled = editable;
        }

        /// <summary>
        /// The details show only once a POD is loaded.
        /// </summary>
        protected virtual void ShowPanels()
        {
            var visibility = controller.State.State == PODFormState.StateEnum.Search ? ViewStates.Gone : ViewStates.Visible;
            layDetails1.Visibility = visibility;
            layDetails2.Visibility = visibility;
        }

        /// <summary>
        /// The signature replaces its button once there is one that decodes.
        /// </summary>
        protected void UpdateSignatureImage(byte[] image)
        {
            // Both views are reset first, so a null or undecodable image shows the button again
            // instead of an old picture.
            imgSignature.Visibility = ViewStates.Gone;
            btnSignature.Visibility = ViewStates.Visible;

            if (image != null)
            {
                // DecodeByteArray returns null for bytes it cannot decode, which leaves the button
                // shown.
                var bitmap = BitmapFactory.DecodeByteArray(image, 0, image.Length);

                if (bitmap != null)
                {
                    imgSignature.SetImageBitmap(bitmap);
                    imgSignature.Visibility = ViewStates.Visible;
                    btnSignature.Visibility = ViewStates.Gone;
                }
            }
        }

        private void UpdateState()
        {
            // Outside PODLoaded the boxes hold the saved or blank values UpdateForm put there, so
            // they are not copied back.
            if (controller.State.State == PODFormState.StateEnum.PODLoaded)
            {
                controller.State.Notes = txtNotes.Text;
                controller.State.PrintedName = txtPrintedName.Text;
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Activity is null once the fragment is detached, so a late event is dropped.
            Activity?.RunOnUiThread(UpdateForm);
        }

        private void controller_ShowAdvancedSearch(object sender, ShowAdvancedSearchEventArgs e)
        {
            // This opens the search screen with the text typed so far; its choice comes back under
            // AdvancedSearchRequestCode.
            Activity?.RunOnUiThread(() => PODSearchActivity.ShowSearch(this, podType, AdvancedSearchRequestCode, e.SearchText));
        }

        private void btnSignature_Click(object sender, EventArgs e)
        {
            // Signing needs an editable POD and the controller's agreement through
            // CheckSignatureAllowed; otherwise the tap does nothing.
            if (controller.State.State != PODFormState.StateEnum.PODLoaded || !controller.CheckSignatureAllowed())
            {
                return;
            }

            // The typed notes and name are copied into the state before leaving for the capture
            // screen.
            UpdateState();

            var intent = new Intent(Activity, typeof(SignatureCapture.SignatureCapture));
            intent.PutExtra("ReadOnly", false);
            // The existing signature, possibly null, goes out under "Image", the same key the
            // result is read back from.
            intent.PutExtra("Image", controller.State.Signature);
            intent.PutExtra("TextKey", controller.GetSignatureText());
            StartActivityForResult(intent, SignatureRequestCode);
        }

        /// <summary>
        /// A POD that saves is sent, its note email offered, and the form cleared for the next one;
        /// a screen opened for a result (a journey step) returns Ok and closes.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Typed values must reach the state before CommitProofOfDel reads it; a false result
            // leaves the form as it is.
            UpdateState();

            if (!controller.CommitProofOfDel())
            {
                return;
            }

            var activity = (PODBase)Activity;
            // The email screen reads its numbers and addresses from the controller, so it must be
            // started before Reset clears them.
            activity.CreateEmailActivity();
            controller.Reset();
            controller.SaveState();

            // CallingActivity is set only when the screen was started for a result.
            if (activity.CallingActivity != null)
            {
                activity.SetResult(Result.Ok);
                activity.Finish();
            }
        }
    }
}
