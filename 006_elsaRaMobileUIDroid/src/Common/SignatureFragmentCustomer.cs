/*
 * Captures a customer's signature, printed name and notes into the controller's State, and leaves
 * to a subclass what saving does. The typed fields are copied into State when Save is pressed and
 * on OnPause. The signature image comes back from the SignatureCapture activity as bytes through
 * OnActivityResult. RefreshState redraws everything from State after Init, after a captured
 * signature and on each FormStateChanged. Save is enabled only when the subclass allows it and a
 * signature exists.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Common
{
    /// <summary>
    /// The customer's signature with printed name and notes, kept on the controller's state; the
    /// screen decides what saving does.
    /// </summary>
    internal abstract class SignatureFragmentCustomer<TController, TState> : Fragment
        where TController : ISignatureController<TState>
        where TState : ISignatureControllerState
    {
        private const int SignatureRequestCode = 1;

        protected TController controller;
        protected TextView txtSignatureText;
        protected EditText txtPrintedName;
        protected EditText txtNotes;
        protected Button btnCustomerSignature;
        protected ImageView imgCustomerSignature;
        protected Button btnSave;

        protected abstract void StartSave();

        /// <summary>
        /// Subclasses override this to keep Save disabled; the default allows it.
        /// </summary>
        protected virtual bool CheckEnableControls() => true;

        public void Init(TController controller)
        {
            // ReferenceEquals is used because == is not available on a type parameter that is not
            // constrained to a class; subscribing only for a new controller avoids duplicate
            // handlers.
            if (!ReferenceEquals(this.controller, controller))
            {
                this.controller = controller;
                controller.FormStateChanged += controller_FormStateChanged;
            }
            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.signature_customer, container, false);
            txtSignatureText = view.FindViewById<TextView>(Resource.Id.txtSignatureText);
            txtPrintedName = view.FindViewById<EditText>(Resource.Id.txtPrintedName);
            txtNotes = view.FindViewById<EditText>(Resource.Id.txtNotes);
            btnCustomerSignature = view.FindViewById<Button>(Resource.Id.btnCustomerSignature);
            imgCustomerSignature = view.FindViewById<ImageView>(Resource.Id.imgCustomerSignature);
            btnSave = view.FindViewById<Button>(Resource.Id.btnSave);

            // Either control opens the capture screen: the button when nothing is signed, and the
            // image when a signature exists, which allows re-signing.
            btnCustomerSignature.Click += (sender, e) => ShowSignature();
            imgCustomerSignature.Click += (sender, e) => ShowSignature();
            btnSave.Click += (sender, e) =>
            {
                // The typed name and notes are copied into State before StartSave, so the subclass
                // saves the latest text.
                UpdateState();
                StartSave();
            };
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            (Activity as Interfaces.IFragmentActivity)?.InitializeFragment(this);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Pausing, which includes leaving for the capture screen, stores the typed text in
            // State so RefreshState later restores it; the check covers a pause before Init.
            if (controller != null)
                UpdateState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
                controller.FormStateChanged -= controller_FormStateChanged;
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // A cancelled capture leaves any existing signature as it was.
            if (requestCode == SignatureRequestCode && resultCode == Result.Ok)
            {
                controller.State.CustomerSignature = data.GetByteArrayExtra("Image");
                RefreshState();
            }
        }

        protected virtual void RefreshState()
        {
            // The view or the controller may not exist yet, because Init and OnCreateView can come
            // in either order.
            if (controller == null || btnSave == null)
                return;

            var enabled = CheckEnableControls();
            txtSignatureText.Text = controller.GetSignatureText();
            txtPrintedName.Text = controller.State.CustomerName;
            txtNotes.Text = controller.State.SignatureNotes;
            // Any non-null byte array counts as signed; it decides which of the image and the
            // button is visible and whether Save can be enabled.
            var signed = controller.State.CustomerSignature != null;
            if (signed)
            {
                ImageHelper.SetImageViewFromBytes(imgCustomerSignature, controller.State.CustomerSignature);
            }
            imgCustomerSignature.Visibility = signed ? ViewStates.Visible : ViewStates.Gone;
            btnCustomerSignature.Visibility = signed ? ViewStates.Gone : ViewStates.Visible;
            btnSave.Enabled = enabled && signed;
        }

        void ShowSignature()
        {
            var intent = new Intent(Activity, typeof(SignatureCapture.SignatureCapture));
            // The current bytes (null if unsigned) and the signature text go out under "Image" and
            // "TextKey"; the result returns under "Image".
            intent.PutExtra("Image", controller.State.CustomerSignature);
            intent.PutExtra("TextKey", controller.GetSignatureText());
            StartActivityForResult(intent, SignatureRequestCode);
        }

        void UpdateState()
        {
            // Overwrites State with whatever the fields hold, including empty text.
            controller.State.CustomerName = txtPrintedName.Text;
            controller.State.SignatureNotes = txtNotes.Text;
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(RefreshState);
        }
    }
}
