/*
 * Edits free-text notes for the job wizard and keeps them in the shared JobWizardController state.
 * RefreshState copies controller.State.Notes into the box on Init, on resume and on every
 * FormStateChanged event. UpdateState copies the box back on each focus change and on pause, after
 * which OnPause saves the state. Init must come after OnCreateView, since RefreshState uses the
 * text box.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    internal class NotesFragment : Android.App.Fragment
    {
        private JobWizardController controller;
        private EditText txtNotes;

        public void Init(JobWizardController controller)
        {
            // Subscribes only when the controller differs, so repeated Init calls with the same
            // controller attach no second handler.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }
            RefreshState();
        }
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.layout_jobwizard_notes, container, false);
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
            // Notes are copied before SaveState so the saved state includes the latest text.
            UpdateState();
            controller.SaveState();
        }
        public override void OnDestroy()
        {
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
            base.OnDestroy();
        }
        private void SetupControls(View v)
        {
            txtNotes = v.FindViewById<EditText>(Resource.Id.txtNotes);
            // Fires on both gaining and losing focus, so the text is stored whenever the user
            // enters or leaves the box.
            this.txtNotes.FocusChange += (object Sender, View.FocusChangeEventArgs e) => { UpdateState(); };
        }

        private void RefreshState()
        {
            txtNotes.Text = controller.State.Notes;
        }
        private void UpdateState()
        {
            // Empty text is ignored, so clearing the box does not clear the stored notes or
            // PODNotes; non-empty text also goes to the job's PODNotes when a job is loaded.
            if (txtNotes.Text != string.Empty)
            {
                controller.State.Notes = txtNotes.Text;
                if (controller.State.Job != null)
                {
                    controller.State.Job.PODNotes = txtNotes.Text;
                }
            }
        }

        private void controller_FormStateChanged(object sender, JobWizardController.FormStateChangeEventArgs e)
        {
            // When the fragment is detached, Activity is null and the refresh is skipped;
            // otherwise it runs on the UI thread because it sets the text box.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    RefreshState();
                });
            }
        }
    }
}
