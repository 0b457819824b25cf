/*
 * Shows the route for a date and lists its sequence groups, opening a SequenceGroupActivity for
 * the row tapped. The host activity calls Init once this fragment's views exist, reached through
 * InitializeFragment from OnActivityCreated. Init subscribes to the controller's events, fills in
 * the date, loads the items and draws the list. Refreshing and group completion go back through
 * the controller, and its FormStateChanged event redraws the list through ShowRoute. The handlers
 * are removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits
{
    /// <summary>
    /// The route date, which can be changed, and the route's sequence groups in order.
    /// </summary>
    internal class ServiceVisitsFragment : Fragment
    {
        public const string FragmentTag = "ServiceVisitsFragment";

        private ServiceVisitsController controller;
        private EditText txtDate;
        private TextView lblRoute;
        private ListView lstGroups;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ServiceVisits, container, false);
            txtDate = view.FindViewById<EditText>(Resource.Id.txtServiceVisitsDate);
            lblRoute = view.FindViewById<TextView>(Resource.Id.lblServiceVisitsRoute);
            lstGroups = view.FindViewById<ListView>(Resource.Id.lstServiceVisits);
            view.FindViewById<Button>(Resource.Id.btnServiceVisitsRefresh).Click += btnRefresh_Click;
            lstGroups.ItemClick += lstGroups_ItemClick;
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Runs after OnCreateView, so Init, reached through the activity's InitializeFragment,
            // finds the view fields already set.
            base.OnActivityCreated(savedInstanceState);
            ((IFragmentActivity)Activity).InitializeFragment(this);
        }

        public void Init(ServiceVisitsController controller)
        {
            this.controller = controller;
            controller.FormStateChanged += controller_FormStateChanged;
            controller.DriverNotConfigured += controller_DriverNotConfigured;
            // Written with ToShortDateString in the current culture, which is the same culture
            // DateTime.TryParse reads in the refresh handler.
            txtDate.Text = controller.State.Date.ToShortDateString();
            controller.LoadItems();
            ShowRoute();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // controller is still null if Init was never called, and then there is nothing to
            // unsubscribe.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.DriverNotConfigured -= controller_DriverNotConfigured;
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            DateTime date;
            if (DateTime.TryParse(txtDate.Text, out date))
            {
                controller.SetDate(date);
            }
            else
            {
                Toast.MakeText(Activity, Resource.String.InvalidDate, ToastLength.Long).Show();
            }
        }

        private void lstGroups_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var intent = new Android.Content.Intent(Activity, typeof(SequenceGroupView.SequenceGroupActivity));
            // e.Position indexes SequenceGroups directly because ShowRoute builds the adapter rows
            // from that same list in the same order; with no route the list is empty, so no row
            // can be tapped.
            intent.PutExtra(SequenceGroupView.SequenceGroupActivity.SequenceGroupKey, controller.State.RouteHeader.SequenceGroups[e.Position].Key);
            StartActivityForResult(intent, 1);
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only an Ok result marks a group, and its key is read back from the returned intent
            // under SequenceGroupKey.
            if (resultCode == Result.Ok)
            {
                controller.MarkSequenceGroupCompletionPending(data.GetStringExtra(SequenceGroupView.SequenceGroupActivity.SequenceGroupKey));
                ShowRoute();
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Activity is null once the fragment is detached, and the event may arrive on another
            // thread, hence the null check and the hop to the UI thread.
            Activity?.RunOnUiThread(ShowRoute);
        }

        private void controller_DriverNotConfigured(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(() => Toast.MakeText(Activity, Resource.String.ServiceVisitsDriverNotConfigured, ToastLength.Long).Show());
        }

        private void ShowRoute()
        {
            var route = controller.State.RouteHeader;
            // With no route the label shows the no-items text and the list is emptied. A group
            // with sequence number 3 and contract 4711 becomes a row starting "3. 4711", followed
            // by the account name, a dash and the address.
            lblRoute.Text = route == null ? GetString(Resource.String.NoItemsMatchedTheSearch) : string.Format("{0} {1}", route.AreaCode, route.Date.ToShortDateString());
            var rows = route?.SequenceGroups ?? new List<CommonData.Models.RouteModels.SequenceGroupModel>();
            lstGroups.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1,
                rows.Select(a => string.Format("{0}. {1} {2} - {3}", a.SequenceNumber, a.ContractNumber, a.AccountName, a.GetAddress())).ToList());
        }
    }
}
