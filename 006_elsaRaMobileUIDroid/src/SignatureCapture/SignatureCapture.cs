/*
 * Sets up the signature screen from the intent extras and returns the drawn signature to the
 * caller. OnCreate shows the optional text and the existing image, hides the pad and its buttons
 * in read-only mode, and wires up the buttons. Save turns the pad into PNG bytes through
 * SignatureView.GetImage.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.SignatureCapture
{
    /// <summary>
    /// Captures a signature on a pad under the text given in the intent and returns it as PNG
    /// bytes in the Image extra with Result.Ok. Opened read-only it only shows the given signature.
    /// Cancel, or back, returns Result.Canceled.
    /// </summary>
    [Activity(Label = "@string/Signature")]
    class SignatureCapture : Activity
    {
        private SignatureView signatureView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.SignatureCapture);

            var readOnly = Intent.GetBooleanExtra(SignatureCaptureKeys.ReadOnly, false);

            var txtText = FindViewById<TextView>(Resource.Id.txtSignatureCaptureText);
            txtText.Text = Intent.GetStringExtra(SignatureCaptureKeys.TextKey);
            // Null or empty text hides the label instead of leaving an empty line.
            txtText.Visibility = string.IsNullOrEmpty(txtText.Text) ? ViewStates.Gone : ViewStates.Visible;

            var existing = Intent.GetByteArrayExtra(SignatureCaptureKeys.Image);
            var imgExisting = FindViewById<ImageView>(Resource.Id.imgExistingSignature);
            ImageHelper.SetImageViewFromBytes(imgExisting, existing);
            imgExisting.Visibility = existing == null ? ViewStates.Gone : ViewStates.Visible;

            signatureView = FindViewById<SignatureView>(Resource.Id.signatureView);
            var btnClear = FindViewById<Button>(Resource.Id.btnSignatureClear);
            var btnSave = FindViewById<Button>(Resource.Id.btnSignatureSave);

            // In read-only mode cancel is the only button left, so the screen can only end with a
            // canceled result.
            if (readOnly)
            {
                signatureView.Visibility = ViewStates.Gone;
                btnClear.Visibility = ViewStates.Gone;
                btnSave.Visibility = ViewStates.Gone;
            }

            // The handlers are attached even in read-only mode; the hidden buttons simply cannot
            // be pressed.
            btnClear.Click += (sender, e) => signatureView.Clear();
            btnSave.Click += (sender, e) => Save();
            FindViewById<Button>(Resource.Id.btnSignatureCancel).Click += (sender, e) =>
            {
                SetResult(Result.Canceled);
                Finish();
            };
        }

        private void Save()
        {
            // An empty pad is refused with a toast and the screen stays open, so Ok is only
            // returned once there is at least one stroke.
            if (signatureView.IsEmpty)
            {
                Toast.MakeText(this, Resource.String.EmptySignatures, ToastLength.Short).Show();
                return;
            }

            var result = new Intent();
            result.PutExtra(SignatureCaptureKeys.Image, signatureView.GetImage());
            SetResult(Result.Ok, result);
            Finish();
        }
    }
}
