/*
 * Lets the customer draw a signature and confirm a printed name, then hands both back to the
 * screen that started it for a result. The printed name is prefilled from the incoming extra.
 * Clear only wipes the drawing. Save will not finish while nothing is drawn, so an Ok result
 * always carries an image.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.UI.Droid.SignatureCapture;

namespace elsaRa.Mobile.UI.Droid.POD
{
    /// <summary>
    /// The customer's signature and printed name for an over-the-counter request. Extras in and
    /// out: Image (the signature as PNG bytes) and PrintedNameKey. Cancel or back returns
    /// Result.Canceled.
    /// </summary>
    [Activity(Label = "@string/OverTheCounterSignature", WindowSoftInputMode = SoftInput.AdjustResize)]
    internal class OTCSignatureCaptureActivity : Activity
    {
        public const string PrintedNameKey = "PrintedNameKey";

        private SignatureView signatureView;
        private EditText txtPrintedName;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.otc_signature_capture);

            txtPrintedName = FindViewById<EditText>(Resource.Id.txtOTCPrintedName);
            // A missing extra gives null, which leaves the box blank.
            txtPrintedName.Text = Intent.GetStringExtra(PrintedNameKey);
            signatureView = FindViewById<SignatureView>(Resource.Id.otcSignatureView);

            // Clear touches only the drawing; the printed name stays as typed.
            FindViewById<Button>(Resource.Id.btnOTCSignatureClear).Click += (sender, e) => signatureView.Clear();
            FindViewById<Button>(Resource.Id.btnOTCSignatureSave).Click += (sender, e) => Save();
            FindViewById<Button>(Resource.Id.btnOTCSignatureCancel).Click += (sender, e) =>
            {
                SetResult(Result.Canceled);
                Finish();
            };
        }

        private void Save()
        {
            // An empty drawing keeps the screen open with a short notice instead of returning a
            // blank signature.
            if (signatureView.IsEmpty)
            {
                Toast.MakeText(this, Resource.String.EmptySignatures, ToastLength.Short).Show();
                return;
            }

            var result = new Intent();
            result.PutExtra(SignatureCaptureKeys.Image, signatureView.GetImage());
            // The name goes back exactly as typed, even when it is empty.
            result.PutExtra(PrintedNameKey, txtPrintedName.Text);
            SetResult(Result.Ok, result);
            Finish();
        }
    }
}
