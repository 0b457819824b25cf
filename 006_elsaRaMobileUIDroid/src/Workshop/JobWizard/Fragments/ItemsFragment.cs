/*
 * Lists the items of a job wizard and lets the user pick one to work on. Init binds an adapter to
 * the controller's Items list, subscribes to FormStateChanged once per controller, and attaches a
 * single long-click handler that shows an item's memo. A tap is refused with a toast until the job
 * is started; otherwise the item's key goes to the controller's SelectItem. OnPause saves the
 * controller state and OnDestroy unsubscribes.
 */
using System;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    class ItemsFragment : ListFragment
    {
        JobWizardController controller;
        ItemsAdapter adapter;

        //--------------------------------------------------------------------------------
        public ItemsFragment()
        {
        }

        //--------------------------------------------------------------------------------
        public void Init(JobWizardController controller)
        {
            // Subscribing only on a new controller avoids a second handler when Init is repeated;
            // the adapter and the long-click handler are still set on every call.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // The adapter wraps the controller's Items list; because the following lines use
            // ListView, Init must run after the view exists.
            adapter = new ItemsAdapter(Activity, this.controller.State.Items);
            ListAdapter = adapter;

            ListView.Divider = null;

            // Removes any earlier long-click handler so repeated Init calls keep only one.
            ListView.ItemLongClick -= ListView_ItemLongClick;
            ListView.ItemLongClick += ListView_ItemLongClick;
        }

        //--------------------------------------------------------------------------------
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        //--------------------------------------------------------------------------------
        public override void OnPause()
        {
            base.OnPause();

            UpdateState();
            // Controller state is saved each time the fragment pauses.
            controller.SaveState();
        }

        //--------------------------------------------------------------------------------
        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                // Unsubscribes so a destroyed fragment receives no more state events.
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        //--------------------------------------------------------------------------------
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            // No item can be selected until the job is started, and the toast asks the user to
            // select a customer.
            if (!controller.State.Started)
            {
                Toast.MakeText(Activity, Resource.String.please_select_customer, ToastLength.Short).Show();
                return;
            }

            var selected = adapter[position];
            // The controller receives the item's Key, not the row position.
            controller.SelectItem(selected.Key);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            view.SetBackgroundColor(Resources.GetColor(Resource.Color.listBackgroundColor));

            ListView.Divider = null;
        }

        //--------------------------------------------------------------------------------
        private void SetupControls(View v)
        {
           
        }

        private void ListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // Reads the item through the current ListAdapter at the pressed position.
            var selected = ((ItemsAdapter)ListAdapter)[e.Position];

            // Only a non-empty memo opens the memo dialog, which has an empty title and the close
            // label as its button.
            if (!string.IsNullOrEmpty(selected.Memo))
            {
                MemoFragment.Display(Activity.FragmentManager, string.Empty, selected.Memo, Activity.Resources.GetString(Resource.String.close));
            }
        }

        //--------------------------------------------------------------------------------
        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Events arriving after detachment are ignored; otherwise the work is posted to the UI
            // thread.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => { RefreshState(); });
            }
        }

        //--------------------------------------------------------------------------------
        private void RefreshState()
        {
            
        }

        //--------------------------------------------------------------------------------
        private void UpdateState()
        {
           
        }

        //--------------------------------------------------------------------------------
        private class ItemsAdapter : ModelAdapter<JobWizardFormStateItem>
        {
            //--------------------------------------------------------------------------------
            public ItemsAdapter(Activity context, System.Collections.Generic.List<JobWizardFormStateItem> items)
                : base(context, items)
            {
            }

            //--------------------------------------------------------------------------------
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // Builds one item row from its title, details, optional manual status, memo and
                // charge code, plus a completion icon.
                View view = GetLayout(convertView, Resource.Layout.job_wizard_items_row);

                var listItem = this[position];

                // Example: TypeName "Pump" with ItemDesc "Main" gives "Pump - Main"; a blank
                // description gives just "Pump".
                string itemTitle = (string.IsNullOrWhiteSpace(listItem.ItemDesc) ? listItem.TypeName : listItem.TypeName + " - " + listItem.ItemDesc);
                view.FindViewById<TextView>(Resource.Id.txtTitle).Text = itemTitle;
                view.FindViewById<TextView>(Resource.Id.txtDetails).Text = listItem.Details;

                TextView txtManualStatus = view.FindViewById<TextView>(Resource.Id.txtManualStatus);

                // The status is shown when present and hidden otherwise, so a recycled row
                // always gets the right Visibility.
                if (!string.IsNullOrWhiteSpace(listItem.ManualStatusName))
                {
                    txtManualStatus.Visibility = Android.Views.ViewStates.Visible;
                    txtManualStatus.Text = listItem.ManualStatusName;
                }
                else
                {
                    txtManualStatus.Visibility = Android.Views.ViewStates.Gone;
                }

                TextView txtMemo = view.FindViewById<TextView>(Resource.Id.txtMemo);

                // IsNullOrEmpty is used here, so a memo of only spaces still shows its text line.
                if (!string.IsNullOrEmpty(listItem.Memo))
                {
                    txtMemo.Visibility = Android.Views.ViewStates.Visible;
                    txtMemo.Text = listItem.Memo;
                }
                else
                {
                    txtMemo.Visibility = Android.Views.ViewStates.Gone;
                }

                // Complete items show the tick icon and all others show the dash.
                if (listItem.Complete)
                {
                    view.FindViewById<ImageView>(Resource.Id.listIcon).SetImageResource(Resource.Drawable.tick_icon);
                }
                else
                {
                    view.FindViewById<ImageView>(Resource.Id.listIcon).SetImageResource(Resource.Drawable.dash_icon);
                }

                TextView txtCC = view.FindViewById<TextView>(Resource.Id.txtCC);

                // Code "C1" with name "Labour" shows "C1 - Labour", and with a blank name just
                // "C1". Without a code, the line is hidden even if a name exists.
                if (!string.IsNullOrWhiteSpace(listItem.ChargeCode))
                {
                    string chargeCode = listItem.ChargeCode;

                    if (!string.IsNullOrWhiteSpace(listItem.ChargeCodeName))
                    {
                        chargeCode += " - " + listItem.ChargeCodeName;
                    }

                    txtCC.Text = chargeCode;
                    txtCC.Visibility = ViewStates.Visible;
                }
                else
                {
                    txtCC.Visibility = ViewStates.Gone;
                }

                return view;
            }
        }

    }
}
