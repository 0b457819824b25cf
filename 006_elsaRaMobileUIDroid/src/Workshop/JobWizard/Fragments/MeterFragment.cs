/*
 * Edits the job wizard's new meter reading against the current reading held in the shared
 * JobWizardController state. Init shows the current reading and, for corporate sessions, fills in
 * the entry box. Text changes and pausing copy the box into controller.State.NewMeterReading only
 * when ValidMeterReading accepts it, and OnPause then saves the state. RefreshState and the
 * FormStateChanged handler push the stored reading back into the box. Outside corporate sessions,
 * a reading below the current one is not stored.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.Interfaces;
using System;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    internal class MeterFragment : Android.App.Fragment
    {
        private JobWizardController controller;
        private TextView txtMeterReading;
        private TextView lblMeterReading;
        private EditText meterReadingValue;
        private Button btnMinus;
        private Button btnPlus;
        public MeterFragment()
        {
        }
        public void Init(JobWizardController controller)
        {
            // Subscribes only when the controller differs, so repeated Init calls with the same
            // controller attach no second handler.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }
            // Reads views, so Init depends on OnCreateView having run first.
            txtMeterReading.Text = this.controller.State.CurrentMeterReading.ToString();
            if (controller.session.IsCorporate)
            {
                // For corporate sessions the box shows a stored new reading when it is above zero,
                // otherwise the current reading; with new 0 and current 15000 it shows 15000.
                this.meterReadingValue.Text = controller.State?.NewMeterReading > 0 ? controller.State.NewMeterReading.ToString() : this.txtMeterReading.Text;
            }
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.layout_jobwizard_meter, container, false);
            SetupControls(v);
            return v;
        }
        public override void OnActivityCreated(Android.OS.Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }
        public override void OnResume()
        {
            base.OnResume();
            RefreshState();
        }
        public override void OnPause()
        {
            base.OnPause();
            if (ValidMeterReading())
            {
                UpdateState();
            }
            // A valid reading is copied into state before the state is saved.
            controller.SaveState();
        }
        public override void OnDestroy()
        {
            // The handler is detached before base.OnDestroy so the controller no longer calls
            // RefreshState on this fragment.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
            base.OnDestroy();
        }
        private void SetupControls(View v)
        {
            txtMeterReading = v.FindViewById<TextView>(Resource.Id.txtMeterReading);
            lblMeterReading = v.FindViewById<TextView>(Resource.Id.lblMeterReading);
            meterReadingValue = v.FindViewById<EditText>(Resource.Id.meterReadingValue);
            // Two TextChanged handlers are attached; both store only valid readings.
            this.meterReadingValue.TextChanged += (a, b) =>
            {
                if (ValidMeterReading())
                {
                    UpdateState();
                }
            };
            btnMinus = v.FindViewById<Button>(Resource.Id.btnMinus);
            this.btnMinus.Click += btnMinus_Click;
            btnPlus = v.FindViewById<Button>(Resource.Id.btnPlus);
            this.btnPlus.Click += btnPlus_Click;
            this.meterReadingValue.TextChanged += (a, b) =>
            {
                if (ValidMeterReading())
                {
                    UpdateState();
                }
            };
        }

        private void RefreshState()
        {
            // Shows the stored new reading even when it is 0, replacing the box's text; setting
            // Text raises TextChanged, which may write the value straight back into state.
            meterReadingValue.Text = controller.State.NewMeterReading.ToString();
        }
        private void UpdateState()
        {
            if (meterReadingValue.Text != string.Empty)
            {
                controller.State.NewMeterReading = Convert.ToDouble(meterReadingValue.Text);
            }
        }
        private void controller_FormStateChanged(object sender, JobWizardController.FormStateChangeEventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    RefreshState();
                });
            }
        }

        void btnMinus_Click(object sender, EventArgs e)
        {
            double input = CommonData.Utilities.ExtensionMethods.DataTypeConversions.ConvertToDouble(meterReadingValue.Text);

            // Three gates apply: the value is above 1, it is valid, and it is strictly above the
            // current reading, the last also in corporate sessions. With current 100, a box of 101
            // becomes 100 but 100 stays, so a whole-number reading can drop to the current one and
            // no lower.
            if (input > 1 && ValidMeterReading() && CanDecrementMeter())
            {
                input--;
                meterReadingValue.Text = input.ToString();
            }
        }

        void btnPlus_Click(object sender, EventArgs e)
        {
            double input = CommonData.Utilities.ExtensionMethods.DataTypeConversions.ConvertToDouble(meterReadingValue.Text);
            // A box below the current reading is first lifted to it, so with current 100 a box of
            // 40 becomes 101 and a box of 150 becomes 151.
            if (input < controller.State.CurrentMeterReading)
            {
                input = controller.State.CurrentMeterReading;
            }
            input++;
            meterReadingValue.Text = input.ToString();
        }
        private bool ValidMeterReading()
        {
            if (controller.session.IsCorporate)
            {
                //Corporate doesn't allow validation
                return true;
            }
            double newMeterReading;
            // With current 100, "99" and "" fail and "100" passes; a reading equal to the current
            // one is allowed here but not by CanDecrementMeter.
            return double.TryParse(meterReadingValue.Text, out newMeterReading) && newMeterReading >= controller.State.CurrentMeterReading;
        }

        private bool CanDecrementMeter()
        {
            double newMeterReading;
            return double.TryParse(meterReadingValue.Text, out newMeterReading) && newMeterReading > controller.State.CurrentMeterReading;
        }
    }
}
