/*
 * Shows the booking's site, address, contact and memo and records the fitter's arrival. The host
 * activity supplies the controller through Init, which subscribes to FormStateChanged and fills
 * the views. Later state changes refill them on the UI thread. The on-site button calls SetOnSite
 * and saves the state, and the button is relabelled with the arrival time once the booking is in
 * the on-site state or any later one.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    /// <summary>
    /// First tab of the booking job: site, address, contact and memo of the booking, and the
    /// button the fitter taps on arrival.
    /// </summary>
    internal class FitterBookingJobDetailsFragment : Fragment
    {
        private FitterBookingJobController controller;

        private TextView txtSite;
        private TextView txtAddress;
        private TextView txtContact;
        private TextView txtMemo;
        private Button btnOnSite;

        public void Init(FitterBookingJobController controller)
        {
            // The same controller passed again is not subscribed twice.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // Init is called back from OnActivityCreated, after OnCreateView, so the views exist
            // for this first fill.
            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.FitterBookingJobDetails, container, false);

            txtSite = v.FindViewById<TextView>(Resource.Id.txtSite);
            txtAddress = v.FindViewById<TextView>(Resource.Id.txtAddress);
            txtContact = v.FindViewById<TextView>(Resource.Id.txtContact);
            txtMemo = v.FindViewById<TextView>(Resource.Id.txtMemo);
            btnOnSite = v.FindViewById<Button>(Resource.Id.btnOnSite);
            btnOnSite.Click += btnOnSite_Click;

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
            controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void btnOnSite_Click(object sender, EventArgs e)
        {
            // The state is saved right away so the arrival survives a restart before the next
            // pause.
            controller.SetOnSite();
            controller.SaveState();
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
            // Events can come before the view is created or after it is gone; the view fields are
            // unusable then.
            if (View == null)
            {
                return;
            }

            var state = controller.State;
            txtSite.Text = state.SiteText;
            txtAddress.Text = state.AddressText;
            txtContact.Text = state.ContactText;
            txtMemo.Text = state.MemoText;

            // Arrival is recorded once; after it the button shows when the fitter arrived.
            var onSite = state.State >= FitterBookingJobFormState.StateEnum.Onsite;
            // The button is tappable only before arrival and once a booking is loaded.
            btnOnSite.Enabled = !onSite && state.Booking != null;
            // Once on site the label adds the arrival time in the device's short time format.
            btnOnSite.Text = onSite
                ? string.Format("{0} {1}", Resources.GetString(Resource.String.OnSite), state.OnSiteTime.ToShortTimeString())
                : Resources.GetString(Resource.String.OnSite);
        }
    }
}
