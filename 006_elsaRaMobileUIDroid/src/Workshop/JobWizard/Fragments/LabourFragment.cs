/*
 * Lets the user time labour on the selected job wizard item and edit the labour hours, keeping
 * both in step with the shared JobWizardController state. Pause, resume and stop go through the
 * item's LabourCalculator with the current local time, and stop writes the elapsed hours into the
 * text box and then into the controller state. UpdateState copies the text box and recharge
 * checkbox into controller.State, while RefreshState and the FormStateChanged handler copy them
 * back. Init must come after OnCreateView because RefreshState reads the views. SetControlAccess
 * enables each control from flags on the item state.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.Interfaces;
using System;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    internal class LabourFragment : Android.App.Fragment
    {
        private JobWizardController controller;
        private Button btnPause;
        private Button btnStop;
        private Button btnCompleteItem;
        private CheckBox chkRecharge;
        private EditText txtLabour;
        private Button btnMinus;
        private Button btnPlus;
        private JobWizardFormStateItem itemState;
        public JobWizardFormStateItem ItemState
        {
            // Resolved lazily from the controller's selected item and cached once non-null, so
            // later changes to SelectedItem do not reach this fragment; while the controller or
            // its state is null it yields null without caching and is tried again on the next
            // read.
            get { return itemState ?? (itemState = controller?.State?.SelectedItem); }
        }
        public void Init(JobWizardController controller)
        {
            // Subscribes only when the controller differs, so calling Init again with the same
            // controller attaches no second handler.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }
            this.controller = controller;
            RefreshState();
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.layout_jobwizard_labour, container, false);
            SetupControls(v);
            return v;
        }

        public override void OnActivityCreated(Android.OS.Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Hands the fragment to a host that implements IFragmentActivity; with any other host
            // nothing happens here.
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }
        public override void OnResume()
        {
            base.OnResume();
            // Enabled states and the pause label are worked out again each time the fragment
            // resumes.
            SetControlAccess();
        }
        public override void OnPause()
        {
            base.OnPause();
            // Pauses are serialized on the item only when one is selected; the form values are
            // copied into controller state in either case.
            if (ItemState != null)
            {
                JobWizardLabourCalculator.SerializePauses(ItemState);
            }
            UpdateState();
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                // Detaching the handler stops the controller from calling RefreshState on a
                // destroyed fragment's views.
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }
        private void SetupControls(View v)
        {
            // Only the inflated view is checked for null; each FindViewById result is used without
            // a check, so the layout has to contain every one of these ids.
            if (v != null)
            {
                btnPause = v.FindViewById<Button>(Resource.Id.btnPause);
                btnStop = v.FindViewById<Button>(Resource.Id.btnStop);
                btnCompleteItem = v.FindViewById<Button>(Resource.Id.btnCompleteItem);
                txtLabour = v.FindViewById<EditText>(Resource.Id.txtLabour);
                btnMinus = v.FindViewById<Button>(Resource.Id.btnMinus);
                btnPlus = v.FindViewById<Button>(Resource.Id.btnPlus);
                chkRecharge = v.FindViewById<CheckBox>(Resource.Id.chkRecharge);
                this.btnMinus.Click += btnMinus_Click;
                this.btnPlus.Click += btnPlus_Click;
                this.btnPause.Click += BtnPause_Click;
                this.btnStop.Click += BtnStop_Click;
                this.btnCompleteItem.Click += btnCompleteItem_Click;
            }
        }

        private double ConvertToDouble(string input)
        {
            // Commas become dots and the string is parsed with the invariant culture, so "2,5" and
            // "2.5" both give 2.5.
            return Convert.ToDouble(input.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
        }
        
        private void BtnPause_Click(object sender, EventArgs e)
        {
            // The buttons do nothing until an item is selected.
            if (ItemState == null) { return; }
            // One button toggles: a paused item is resumed and a running one is paused, both
            // stamped with the local time; SetControlAccess then swaps the label.
            if (ItemState.LabourPaused)
            {
                ItemState.LabourCalculator.ResumeLabour(DateTime.Now);
            }
            else
            {
                ItemState.LabourCalculator.PauseLabour(DateTime.Now);
            }
            SetControlAccess();
        }

        private void BtnStop_Click(object sender, EventArgs e)
        {
            if (ItemState == null) { return; }
            ItemState.LabourCalculator.StopLabour(DateTime.Now);
            // Elapsed time is shown in hours to two decimals, so 1 h 20 min gives 1.333… and
            // displays as 1.33 in the current culture's format; UpdateState then stores that
            // rounded figure in controller.State.Labour.
            string labourInHours = Math.Round(ItemState.LabourTime.TotalHours, 2).ToString();
            txtLabour.Text = labourInHours;
            UpdateState();
            SetControlAccess();
        }

        void btnPlus_Click(object sender, EventArgs e)
        {
            double input;
            // TryParse with the current culture only acts as a gate; the value used comes from
            // ConvertToDouble, so "1,5" becomes 1.5, then 2.5, and is written back in the current
            // culture's format.
            if (double.TryParse(txtLabour.Text, out input))
            {
                input = ConvertToDouble(txtLabour.Text);
                input++;
                txtLabour.Text = input.ToString();
            }
        }

        void btnMinus_Click(object sender, EventArgs e)
        {
            double input;
            if (double.TryParse(txtLabour.Text, out input))
            {
                input = ConvertToDouble(txtLabour.Text);
                // Decrements only from 1 upward, so the button cannot take the value below zero:
                // 0.5 stays 0.5 and 1.5 becomes 0.5.
                if (input >= 1)
                {
                    input--;
                    txtLabour.Text = input.ToString();
                }
            }
        }
        private void SetControlAccess()
        {
            // The edit controls share one flag; pause, stop and complete each have their own, and
            // all of them are disabled when no item is selected.
            bool editControlAccess = ItemState != null && ItemState.EnableLabourEdit;
            this.btnPlus.Enabled = editControlAccess ? true : false;
            this.btnMinus.Enabled = editControlAccess ? true : false;
            this.txtLabour.Enabled = editControlAccess ? true : false;
            this.chkRecharge.Enabled = editControlAccess ? true : false;
            this.btnPause.Enabled = ItemState != null && ItemState.EnablePause ? true : false;
            this.btnStop.Enabled = ItemState != null && ItemState.EnableStop ? true : false;
            this.btnCompleteItem.Enabled = ItemState != null && ItemState.LabourCompleted ? true : false;
            // The pause button reads Resume while paused and Pause otherwise, including when no
            // item is selected.
            int resPauseString = ItemState != null && ItemState.LabourPaused ? Resource.String.common_action_resume : Resource.String.common_action_pause;
            this.btnPause.SetText(resPauseString);
        }
        private void UpdateState()
        {
            double input;
            // Labour is written only when the text parses, so an empty or non-numeric box leaves
            // the stored value as it was; the recharge flag is always copied.
            if (double.TryParse(txtLabour.Text, out input))
            {
                input = ConvertToDouble(txtLabour.Text);
                controller.State.Labour = input;
            }
            controller.State.RechargeLabour = chkRecharge.Checked;
        }

        private void RefreshState()
        {
            // Overwrites any unsaved text in the box with the stored labour value.
            txtLabour.Text = controller.State.Labour.ToString();
            chkRecharge.Checked = controller.State.RechargeLabour;
        }

        private void controller_FormStateChanged(object sender, JobWizardController.FormStateChangeEventArgs e)
        {
            // When the fragment is detached, Activity is null and the refresh is skipped;
            // otherwise RefreshState runs on the UI thread because it sets view properties.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    RefreshState();
                });
            }
        }

        private void btnCompleteItem_Click(object sender, EventArgs e)
        {
            // The box and checkbox go into state first, so CompleteCurrentItem sees the latest
            // labour value.
            UpdateState();
            controller.CompleteCurrentItem();
        }
    }
}
