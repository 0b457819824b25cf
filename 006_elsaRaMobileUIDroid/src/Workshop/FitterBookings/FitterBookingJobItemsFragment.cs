/*
 * Lists the booking job's items and, for a tapped item that is not complete, opens an item screen
 * for that item. The hosting activity hands over the shared FitterBookingJobController through
 * Init, which it calls from OnActivityCreated through IFragmentActivity. Init builds the adapter
 * over the controller's state items and subscribes to FormStateChanged. When the item screen
 * returns, the controller updates the item results and saves its state. Each FormStateChanged then
 * reloads the adapter from controller.State.Items on the UI thread, until OnDestroy drops the
 * subscription.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    /// <summary>
    /// Items tab of the booking job: each item of the booking with whether it is done; tapping an
    /// open item opens its parts, hours and faults.
    /// </summary>
    internal class FitterBookingJobItemsFragment : ListFragment
    {
        private const int RequestCodeItem = 1;

        private FitterBookingJobController controller;
        private ItemAdapter adapter;

        /// <summary>
        /// The handler is added only when a different controller arrives, so calling Init again
        /// with the same one does not add a second handler, while the adapter is rebuilt on every
        /// call. Init must run before any state change reaches RefreshState, which needs both the
        /// adapter and the controller.
        /// </summary>
        public void Init(FitterBookingJobController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            adapter = new ItemAdapter(Activity, controller);
            ListAdapter = adapter;
            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.FitterBookingJobItems, container, false);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The controller stays null if Init never ran, for example when the activity is not an
            // IFragmentActivity.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var item = adapter[position];

            // A done item is not opened again.
            if (!item.Complete)
            {
                var intent = new Intent(Activity, typeof(FitterBookingItemActivity));
                intent.PutExtra(FitterBookingItemActivity.BookingKey, item.BookingRecId);
                intent.PutExtra(FitterBookingItemActivity.ItemKey, item.BookingItemRecId);
                // Only the request code identifies the returning screen, and OnActivityResult acts
                // on it whatever the result code is.
                StartActivityForResult(intent, RequestCodeItem);
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == RequestCodeItem)
            {
                // Completion is read back from the queued transactions.
                controller.UpdateItemResults();
                controller.SaveState();
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // A detached fragment has no activity to post to, so the refresh is skipped, and
            // otherwise it is posted to the UI thread because it changes the list.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => RefreshState());
            }
        }

        private void RefreshState()
        {
            adapter.UpdateItems(controller.State.Items);
        }

        private class ItemAdapter : ModelAdapter<FitterBookingJobFormStateItem>
        {
            public ItemAdapter(Activity context, FitterBookingJobController controller)
                : base(context, controller.State.Items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = this[position];
                var view = GetLayout(convertView, Resource.Layout.FitterBookingJobItemRow);

                view.FindViewById<TextView>(Resource.Id.lblItemNo).Text = item.ItemNo;
                view.FindViewById<TextView>(Resource.Id.lblItemDesc).Text = item.ItemDesc;
                view.FindViewById<ImageView>(Resource.Id.imgStatus).SetImageResource(item.Complete ? Resource.Drawable.status_complete : Resource.Drawable.status_none);

                return view;
            }
        }
    }
}
