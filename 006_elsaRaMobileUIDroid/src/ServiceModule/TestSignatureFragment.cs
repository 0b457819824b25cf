/*
 * Signature tab of a test. It gets its controller through the host's InitializeFragment, shows the
 * state's signer name and notes, and opens the signature capture screen for the employee or
 * customer, storing the returned image in the state by request code. Save copies the text fields
 * into the state, checks Validate, saves the test and completes the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.SignatureCapture;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
    /// <summary>
    /// Signature tab of a test, shown when the options ask for a signature: the signer's name,
    /// notes and signatures go into the state, and Save saves the test once it validates.
    /// </summary>
    class TestSignatureFragment : Fragment
    {
        /// <summary>
        /// The tab keeps the tag it had as the off-hire signature tab.
        /// </summary>
        public const string FragmentTag = "OffHireSignatureFragment";

        /// <summary>
        /// These request codes decide in OnActivityResult which state field receives the captured
        /// image.
        /// </summary>
        private const int RequestCodeEmployeeSignature = 1;
        private const int RequestCodeCustomerSignature = 2;

        private TestController controller;

        private EditText txtCustomerName;
        private EditText txtSignatureNotes;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.test_signature, container, false);
            txtCustomerName = view.FindViewById<EditText>(Resource.Id.txtCustomerName);
            txtSignatureNotes = view.FindViewById<EditText>(Resource.Id.txtSignatureNotes);
            view.FindViewById<Button>(Resource.Id.btnSave).Click += btnSave_Click;
            // The current signature is passed along so the capture screen can start from it; the
            // controller is read when the button is clicked.
            view.FindViewById<Button>(Resource.Id.btnEmployeeSignature).Click += (s, e) => ShowSignature(RequestCodeEmployeeSignature, controller.State.EmployeeSignature);
            view.FindViewById<Button>(Resource.Id.btnCustomerSignature).Click += (s, e) => ShowSignature(RequestCodeCustomerSignature, controller.State.CustomerSignature);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            (Activity as IFragmentActivity)?.InitializeFragment(this);
        }

        public void Init(TestController controller)
        {
            // Init fills the fields once and doesn't subscribe to state changes, so later state
            // updates aren't shown here.
            this.controller = controller;
            txtCustomerName.Text = controller.State.CustomerName;
            txtSignatureNotes.Text = controller.State.SignatureNotes;
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // The typed text reaches the state only when Save is pressed.
            controller.State.CustomerName = txtCustomerName.Text;
            controller.State.SignatureNotes = txtSignatureNotes.Text;
            var message = controller.Validate();
            // A null or empty message means the state passed validation; any other text is shown
            // as a warning and nothing is saved.
            if (!string.IsNullOrEmpty(message))
            {
                DialogHelper.ShowWarning(Activity, Resource.String.Signature, message);
                return;
            }
            // Completion always reports a full save here; a failed SaveTest leaves the user on the
            // tab.
            if (controller.SaveTest())
            {
                controller.CompleteActivity(false);
            }
        }

        private void ShowSignature(int requestCode, byte[] signature)
        {
            Intent intent = new Intent(Activity, typeof(SignatureCapture.SignatureCapture));
            intent.PutExtra(SignatureCaptureKeys.Image, signature);
            intent.PutExtra(SignatureCaptureKeys.TextKey, controller.GetSignatureText());
            StartActivityForResult(intent, requestCode);
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // A cancelled capture leaves the stored signature unchanged.
            if (resultCode != Result.Ok)
            {
                return;
            }
            byte[] signature = data.GetByteArrayExtra(SignatureCaptureKeys.Image);
            // Request codes other than these two are ignored.
            if (requestCode == RequestCodeEmployeeSignature)
            {
                controller.State.EmployeeSignature = signature;
            }
            else if (requestCode == RequestCodeCustomerSignature)
            {
                controller.State.CustomerSignature = signature;
            }
        }
    }
}
