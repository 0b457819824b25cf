/*
 * Drives a checklist screen whose data lives in a ContractJobController but is read and written
 * through abstract members, so each stage's subclass decides which parts of the state it uses. The
 * hosting activity calls Init from OnActivityCreated, which attaches to the controller's
 * FormStateChanged event and draws the screen; later events redraw it on the UI thread.
 * UpdateState is called before each action (changing the result, saving, leaving the screen,
 * returning from the signature screen), and then the stage's own call runs. A read-only check
 * disables the inputs and opens the signature screen in view-only mode.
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
    /// The shared checklist screen of a stage (travel, on site, off-site travel): the terms, all OK
    /// or defects, notes and a signature, saved through the stage's own controller calls; a failed
    /// check offers a recheck.
    /// </summary>
    abstract class CheckFragment : Fragment
    {
        /// <summary>
        /// Request code that marks results coming back from the signature screen.
        /// </summary>
        private const int RequestCodeSignature = 1;

        private TextView lblTerms;
        private RadioButton rbAllOk;
        private RadioButton rbDefects;
        private Button btnSignature;
        private Button btnSaveCheck;
        private Button btnRecheck;

        protected ContractJobController Controller { get; private set; }

        /// <summary>
        /// Protected so subclasses can read and fill the notes box.
        /// </summary>
        protected EditText TxtNotes { get; private set; }

        public void Init(ContractJobController controller)
        {
            // Subscribes only when the controller differs from the current one, so repeated Init
            // calls with the same controller do not add the handler twice; the screen is redrawn
            // on every call.
            if (Controller != controller)
            {
                Controller = controller;
                Controller.FormStateChanged += controller_FormStateChanged;
            }

            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.qtimesheets_check, container, false);
            lblTerms = v.FindViewById<TextView>(Resource.Id.lblTerms);
            rbAllOk = v.FindViewById<RadioButton>(Resource.Id.rbAllOk);
            rbDefects = v.FindViewById<RadioButton>(Resource.Id.rbDefects);
            TxtNotes = v.FindViewById<EditText>(Resource.Id.txtNotes);
            btnSignature = v.FindViewById<Button>(Resource.Id.btnSignature);
            btnSaveCheck = v.FindViewById<Button>(Resource.Id.btnSaveCheck);
            btnRecheck = v.FindViewById<Button>(Resource.Id.btnRecheck);

            rbAllOk.Click += (sender, e) => ChangeResult(true);
            rbDefects.Click += (sender, e) => ChangeResult(false);
            btnSignature.Click += btnSignature_Click;
            btnSaveCheck.Click += btnSaveCheck_Click;
            btnRecheck.Click += (sender, e) => Controller.RecheckDefects();
            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // The activity hands this fragment its controller; in a host that does not implement
            // IFragmentActivity, Init is never called and Controller stays null.
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // A read-only check is not written back when the screen is left.
            if (!CheckReadonly())
            {
                UpdateState();
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // A signature accepted on the capture screen is stored after UpdateState; a cancelled
            // capture or any other request code goes to the base class.
            if (requestCode == RequestCodeSignature && resultCode == Result.Ok)
            {
                UpdateState();
                UpdateSignature(data.GetByteArrayExtra(SignatureCaptureKeys.Image));
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (Controller != null)
            {
                Controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        protected abstract void SetDefects(bool ok);

        protected abstract void SaveCheck();

        protected abstract void UpdateState();

        protected abstract void UpdateSignature(byte[] signature);

        protected abstract byte[] GetSignature();

        protected abstract bool CheckReadonly();

        protected abstract bool CheckShowRecheck();

        protected abstract string GetNotes();

        protected abstract ContractJobFormState.CheckResultEnum GetCheckResult();

        private void ChangeResult(bool ok)
        {
            // UpdateState runs before the controller call, so what is on screen is taken in before
            // the state changes and the form redraws.
            UpdateState();
            SetDefects(ok);
        }

        private void btnSaveCheck_Click(object sender, EventArgs e)
        {
            UpdateState();
            SaveCheck();
        }

        private void btnSignature_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(SignatureCapture.SignatureCapture));
            // The capture screen gets the current signature, which may be null, and the terms
            // text; the read-only flag is added only for read-only checks.
            intent.PutExtra(SignatureCaptureKeys.Image, GetSignature());
            intent.PutExtra(SignatureCaptureKeys.TextKey, Controller.Terms);
            if (CheckReadonly())
            {
                intent.PutExtra(SignatureCaptureKeys.ReadOnly, true);
            }

            StartActivityForResult(intent, RequestCodeSignature);
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // A fragment no longer attached to an activity skips the redraw.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => RefreshState());
            }
        }

        private void RefreshState()
        {
            // Inputs are enabled only while the check is editable; the recheck button shows only
            // when the subclass says so.
            var editable = !CheckReadonly();
            var result = GetCheckResult();

            lblTerms.Text = Controller.Terms;
            rbAllOk.Checked = result == ContractJobFormState.CheckResultEnum.AllOk;
            rbDefects.Checked = result == ContractJobFormState.CheckResultEnum.Defects;
            TxtNotes.Text = GetNotes();

            rbAllOk.Enabled = editable;
            rbDefects.Enabled = editable;
            TxtNotes.Enabled = editable;
            btnSaveCheck.Enabled = editable;
            btnRecheck.Visibility = CheckShowRecheck() ? ViewStates.Visible : ViewStates.Gone;
            // The pressed background marks that a signature already exists.
            btnSignature.SetBackgroundResource(GetSignature() != null ? Resource.Drawable.button_background_pressed : Resource.Drawable.button_background);
        }
    }
}
