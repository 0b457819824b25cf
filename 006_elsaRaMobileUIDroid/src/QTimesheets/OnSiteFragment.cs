/*
 * Covers arrival on site for a contract job: capturing the on-site signature and recording the
 * on-site time. Both can be changed only in the Onsite form state. In other states the on-site
 * button is disabled and the signature screen opens read-only, so the stored signature can still
 * be viewed. A returned signature goes into the controller's state and FormStateChanged is raised,
 * which redraws the screen on the UI thread.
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
    /// Arrival on site: the primary user's signature, then the on-site time.
    /// </summary>
    class OnSiteFragment : Fragment
    {
        /// <summary>
        /// Lets OnActivityResult tell results from the signature screen apart from any other
        /// result.
        /// </summary>
        private const int RequestCodeSignature = 1;

        private ContractJobController controller;

        private Button btnSignature;
        private Button btnOnSite;
        private TextView lblOnSiteTime;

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
            View v = inflater.Inflate(Resource.Layout.qtimesheets_onsite, container, false);
            btnSignature = v.FindViewById<Button>(Resource.Id.btnSignature);
            btnOnSite = v.FindViewById<Button>(Resource.Id.btnOnSite);
            lblOnSiteTime = v.FindViewById<TextView>(Resource.Id.lblOnSiteTime);
            btnSignature.Click += btnSignature_Click;
            btnOnSite.Click += (sender, e) => controller.SetOnSiteTime();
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

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only an accepted signature result is stored; cancelled or other results go to the
            // base handler.
            if (requestCode == RequestCodeSignature && resultCode == Result.Ok)
            {
                controller.State.OnSiteSignature = data.GetByteArrayExtra(SignatureCaptureKeys.Image);
                // Raising the event redraws every listener, which here turns the signature button
                // to its pressed background.
                controller.RaiseFormStateChanged();
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The controller is null when Init never ran, and then there is no handler to remove.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void btnSignature_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(SignatureCapture.SignatureCapture));
            // The stored signature, which may be null, is sent so the capture screen can show it.
            intent.PutExtra(SignatureCaptureKeys.Image, controller.State.OnSiteSignature);
            intent.PutExtra(SignatureCaptureKeys.TextKey, "");
            // ReadOnly is added only outside Onsite; in Onsite the extra is absent and the
            // signature can be redrawn.
            if (controller.State.State != ContractJobFormState.StateEnum.Onsite)
            {
                intent.PutExtra(SignatureCaptureKeys.ReadOnly, true);
            }

            StartActivityForResult(intent, RequestCodeSignature);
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
            btnOnSite.Enabled = state.State == ContractJobFormState.StateEnum.Onsite;
            btnSignature.SetBackgroundResource(state.OnSiteSignature != null ? Resource.Drawable.button_background_pressed : Resource.Drawable.button_background);
            // DateTime.MinValue means arrival is not recorded yet, which shows as a blank label.
            lblOnSiteTime.Text = state.OnSiteTime == DateTime.MinValue ? string.Empty : state.OnSiteTime.ToShortTimeString();
        }
    }
}
