/*
 * Signature step of a fitter booking job. It either captures a signature image with the
 * signatory's name, or records a reason when no signature is available, and then completes the
 * booking. The panel shown follows state.SignatureAvailable, which is set through
 * SetSignatureAvailable, for example by the off-site fragment's radio buttons. Tapping the button
 * or the image starts the SignatureCapture activity with the current image, and the returned bytes
 * are stored in state. Complete runs on the FitterBookingJobTaskFragment: it copies the form into
 * state, validates, completes the booking, and closes the activity with Result.Ok.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    class FitterBookingSignatureFragment : Fragment
    {
        /// <summary>
        /// Request code for SignatureCapture, matched in OnActivityResult.
        /// </summary>
        private const int SignatureRequestCode = 1;

        private FitterBookingJobController controller;

        private EditText txtSignatoryName;
        private TextView txtSignatureText;
        private Button btnSignature;
        private TextView txtNoSignatureReason;
        private Button btnComplete;
        private ImageView imgSignature;
        private View laySignature;
        private View layNoSignature;

        public FitterBookingSignatureFragment()
        {
        }

        /// <summary>
        /// Subscribes once per controller instance, then draws, like the other job fragments.
        /// </summary>
        public void Init(FitterBookingJobController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged +=
                    controller_FormStateChanged;
            }
            RefreshState();
        }

        public override View OnCreateView(
            LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.FitterBookingSignature, container, false);

            SetupControls(v);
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

            UpdateState();
            controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -=
                    controller_FormStateChanged;
            }
        }

        /// <summary>
        /// Signature results are handled here and are still passed to base afterwards.
        /// </summary>
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == SignatureRequestCode)
            {
                HandleSignature(resultCode, data);
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void SetupControls(View v)
        {
            txtSignatureText = v.FindViewById<TextView>(Resource.Id.txtSignatureText);
            btnSignature = v.FindViewById<Button>(Resource.Id.btnSignature);
            txtNoSignatureReason = v.FindViewById<TextView>(Resource.Id.txtNoSignatureReason);
            btnComplete = v.FindViewById<Button>(Resource.Id.btnComplete);
            txtSignatoryName = v.FindViewById<EditText>(Resource.Id.txtSignatoryName);
            imgSignature = v.FindViewById<ImageView>(Resource.Id.imgSignature);
            laySignature = v.FindViewById<View>(Resource.Id.laySignature);
            layNoSignature = v.FindViewById<View>(Resource.Id.layNoSignature);

            btnSignature.Click += btnSignature_Click;
            imgSignature.Click += imgSignature_Click;
            btnComplete.Click += BtnComplete_Click;
        }

        private void btnSignature_Click(object sender, System.EventArgs e)
        {
            ShowSignature();
        }

        private void imgSignature_Click(object sender, System.EventArgs e)
        {
            ShowSignature();
        }

        private void BtnComplete_Click(object sender, System.EventArgs e)
        {
            // Completion runs as a task on the FitterBookingJobTaskFragment, looked up by that
            // literal tag.
            TaskFragment.GetFragment<FitterBookingJobTaskFragment>(
                Activity.FragmentManager, "FitterBookingJobTaskFragment").ExecuteGenericTask(() =>
                {
                    CompleteJob();
                });
        }

        private void CompleteJob()
        {
            // UpdateState runs first so validation sees the typed name and reason. If
            // ValidateComplete returns false nothing more happens here. On success the caller
            // receives Result.Ok and the activity closes.
            UpdateState();
            if (controller.ValidateComplete())
            {
                controller.CompleteBooking();
                Activity.SetResult(Result.Ok);
                Activity.Finish();
            }
        }

        private void ShowSignature()
        {
            // SignatureCapture receives the current signature bytes under Image, null when none
            // exist yet, plus an empty TextKey. Its result returns to OnActivityResult with
            // SignatureRequestCode.
            var intent = new Intent(
                Activity,
                typeof(SignatureCapture.SignatureCapture));

            intent.PutExtra("Image", controller.State.Signature);
            intent.PutExtra("TextKey",  string.Empty);

            StartActivityForResult(intent, SignatureRequestCode);
        }

        void controller_FormStateChanged(object sender, System.EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                    {
                        RefreshState();
                    });
            }
        }

        /// <summary>
        /// Exactly one of the signature and no-signature panels is visible. Likewise, once bytes
        /// exist the image replaces the Signature button.
        /// </summary>
        private void RefreshState()
        {
            FitterBookingJobFormState state = controller.State;

            if (state.SignatureAvailable)
            {
                laySignature.Visibility = ViewStates.Visible;
                layNoSignature.Visibility = ViewStates.Gone;

                txtSignatureText.Text = "Do this - it changes on complete/part complete";
            }
            else
            {
                laySignature.Visibility = ViewStates.Gone;
                layNoSignature.Visibility = ViewStates.Visible;
            }

            if (state.Signature != null)
            {
                ImageHelper.SetImageViewFromBytes(imgSignature, state.Signature);
                imgSignature.Visibility = ViewStates.Visible;
                btnSignature.Visibility = ViewStates.Gone;
            }
            else
            {
                btnSignature.Visibility = ViewStates.Visible;
                imgSignature.Visibility = ViewStates.Gone;
            }

            // These run after the branches above, so SignatureText from state replaces the text
            // set in the available branch.
            txtSignatureText.Text = controller.State.SignatureText;
            txtNoSignatureReason.Text = controller.State.NoSignatureReason;
            txtSignatoryName.Text = controller.State.SignatoryName;
        }

        private void HandleSignature(Result resultCode, Intent data)
        {
            // A cancelled capture leaves the stored signature unchanged.
            if (resultCode == Result.Ok)
            {
                byte[] imgBytes = data.GetByteArrayExtra("Image");
                // Stored without raising a state change, so the view is refreshed here to show the image.
                controller.State.Signature = imgBytes;
                RefreshState();
            }
        }

        /// <summary>
        /// Copies only the reason and the signatory name. The signature bytes enter state in
        /// HandleSignature, and availability through SetSignatureAvailable.
        /// </summary>
        private void UpdateState()
        {
            controller.State.NoSignatureReason = txtNoSignatureReason.Text;
            controller.State.SignatoryName = txtSignatoryName.Text;
        }
    }
}
