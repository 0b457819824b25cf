/*
 * Lists alternate email addresses as checkable rows, with an email text box and Add, Send and Skip
 * buttons. OnCreateView finds the controls; afterwards OnActivityCreated asks a typed host
 * activity to call Init, which wires the controller and adapter and so depends on btnSkip already
 * existing. Controller changes come back through FormStateChanged and are copied into the views on
 * the UI thread. Typed text reaches controller.State.Email only through UpdateState, which runs on
 * pause and before adding an address.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.Core.Email;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Email
{
    class SendEmailFragment : ListFragment, IInitializableFragment<SendEmailController>
    {
        Button btnSend;
        Button btnAdd;
        Button btnSkip;
        TextView txtEmail;
        protected SendEmailController controller;
        private EmailEntryAdapter adapter;
        
        /// <summary>
        /// Subscribes only when a different controller arrives, so repeated Init calls with the
        /// same controller do not add duplicate handlers; the adapter is rebuilt every time.
        /// </summary>
        public void Init(SendEmailController activityController)
        {
            if (controller != activityController)
            {
                controller = activityController;
                controller.FormStateChanged += controller_FormStateChanged;
            }
            
            // Add alternate address list
            adapter = new EmailEntryAdapter(Activity, controller.State.Entries, controller);
            ListAdapter = adapter;

            // Users whose licence has CannotSkipEmailing never see the Skip button.
            btnSkip.Visibility = activityController.Session.Userlicence.CannotSkipEmailing ? ViewStates.Gone : ViewStates.Visible;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.send_email_subview, container, false);

            // Set up controls
            SetupControls(v);

            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Only hosts derived from this typed base call Init; with any other host the
            // controller is never set here.
            if (Activity is ActivityBaseClasses.TypedActivityBase<SendEmailController>)
            {
                var activity = (ActivityBaseClasses.TypedActivityBase<SendEmailController>) Activity;
                activity.InitializeFragment(this);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Copying the text box first means SaveState stores what the user typed, not the last
            // refreshed value.
            UpdateState();

            controller.SaveState();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Init may never have run, so there may be no handler to remove.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // Asks the controller to flip the row's current selection; the list itself changes
            // only when the controller raises FormStateChanged.
            SendEmailFormStateEntry entry = adapter[position];
            controller.SelectItem(entry.Key, !entry.Selected);
        }

        private void SetupControls(View v)
        {
            btnAdd = v.FindViewById<Button>(Resource.Id.btnAdd);
            btnAdd.Click += btnAdd_Click;

            btnSend = v.FindViewById<Button>(Resource.Id.btnSend);
            btnSend.Click += btnSend_Click;

            btnSkip = v.FindViewById<Button>(Resource.Id.btnSkip);
            btnSkip.Click += btnSkip_Click;

            // The view is an EditText but is kept as a TextView, since only Text is used.
            txtEmail = v.FindViewById<EditText>(Resource.Id.txtEmail);
        }

        #region Click events

        /// <summary>
        /// Virtual so screens can change what happens after a successful send. When FromInspection
        /// is true the menu screen is opened before this activity closes; otherwise it just closes.
        /// </summary>
        protected virtual void btnSend_Click(object sender, EventArgs e)
        {
            if (controller.SendEmail())
            {
                Activity.SetResult(Result.Ok);
                if (controller.FromInspection == true)
                {
                    Android.Content.Intent intent = new Android.Content.Intent(Activity, typeof(App.Menu.MenuActivity));
                    StartActivity(intent);
                    Activity.Finish();
                }
                else
                    Activity.Finish();
            }
        }

        void btnAdd_Click(object sender, EventArgs e)
        {
            // Pushes the typed address into state first so AddAddress works with the current text.
            UpdateState();
            controller.AddAddress();
        }

        void btnSkip_Click(object sender, EventArgs e)
        {
            controller.SkipEmail();
        }

        #endregion

        private void RefreshState()
        {
            txtEmail.Text = controller.State.Email;
            adapter.UpdateItems(controller.State.Entries);
        }

        private void UpdateState()
        {
            controller.State.Email = txtEmail.Text;
        }

        /// <summary>
        /// Skipped when the fragment is detached, and marshalled to the UI thread because the event
        /// may be raised from elsewhere.
        /// </summary>
        void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => RefreshState());
            }
        }

        #region Alternate Email

        /// <summary>
        /// Binds each entry's address and selection to a row and reports checkbox changes to the
        /// controller by entry key.
        /// </summary>
        private class EmailEntryAdapter : AdapterBaseClasses.ModelAdapter<SendEmailFormStateEntry>, CompoundButton.IOnCheckedChangeListener
        {
            private SendEmailController controller;

            public EmailEntryAdapter(Activity context, List<SendEmailFormStateEntry> items, SendEmailController controller)
                : base(context, items)
            {
                this.controller = controller;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View layout = GetLayout(convertView, Resource.Layout.alternate_email_list_item);

                SendEmailFormStateEntry entry = this[position];

                layout.FindViewById<TextView>(Resource.Id.txtAddress).Text = entry.Address;
                CheckBox checkSelect = layout.FindViewById<CheckBox>(Resource.Id.checkSelect);
                // Read-only entries show their state but cannot be toggled.
                checkSelect.Enabled = !entry.ReadOnly;
                // The key travels on the checkbox so OnCheckedChanged can tell which entry
                // changed.
                checkSelect.Tag = entry.Key;
                // The listener is detached while Checked is set from the model; otherwise binding
                // a recycled row would be reported to the controller as a user toggle.
                checkSelect.SetOnCheckedChangeListener(null);
                checkSelect.Checked = entry.Selected;
                checkSelect.SetOnCheckedChangeListener(this);

                return layout;
            }

            public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
            {
                if (buttonView.Tag != null)
                {
                    string key = buttonView.Tag.ToString();
                    if (key != null)
                    {
                        controller.SelectItem(key, isChecked);
                    }
                }
            }
        }

        #endregion

    }
}
