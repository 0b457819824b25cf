/*
 * Lists the parts, or with Labour set the hours, allocated to one booking item, reading them from
 * the controller with GetAllocations. The host passes the controller to Init, which subscribes to
 * FormStateChanged and builds the adapter. The add button opens FitterBookingPartActivity in the
 * same mode, and its result reloads the list. A long tap asks for confirmation and cancels the
 * allocation; the list is refreshed whenever the controller raises FormStateChanged.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    /// <summary>
    /// Parts tab of a booking item: the parts allocated to the item on this device, and the button
    /// that opens the part screen (group, part, quantity) to add one. A long tap cancels one.
    /// </summary>
    internal class FitterBookingItemPartsFragment : ListFragment
    {
        /// <summary>
        /// Identifies the add screen's result in OnActivityResult.
        /// </summary>
        private const int RequestCodeAdd = 1;

        protected FitterBookingItemController controller;
        private AllocationAdapter adapter;

        /// <summary>
        /// Labour is kept as allocations of its own; the hours tab lists those.
        /// </summary>
        protected virtual bool Labour => false;

        public void Init(FitterBookingItemController controller)
        {
            // The handler is attached only when a different controller arrives, so calling Init
            // again does not subscribe twice.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // Labour selects which allocations are listed, so the hours tab reuses this code with
            // only the flag changed.
            adapter = new AllocationAdapter(Activity, controller.GetAllocations(Labour));
            ListAdapter = adapter;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.FitterBookingItemAllocations, container, false);
            var btnAdd = v.FindViewById<Button>(Resource.Id.btnAdd);
            // The same layout serves both tabs; only the button label follows the mode.
            btnAdd.Text = Resources.GetString(Labour ? Resource.String.AddHours : Resource.String.add_spare_part);
            btnAdd.Click += btnAdd_Click;
            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // The ListView exists only once the view is created, so the long-tap handler is
            // attached here instead of in Init.
            ListView.ItemLongClick += ListView_ItemLongClick;

            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The list is reloaded whatever the result code, since the add screen may have changed
            // allocations either way.
            if (requestCode == RequestCodeAdd)
            {
                RefreshState();
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            var intent = new Intent(Activity, typeof(FitterBookingPartActivity));
            // The part screen gets the same mode and the booking item's record id, so a new
            // allocation is made for this item.
            intent.PutExtra(FitterBookingPartActivity.LabourKey, Labour);
            intent.PutExtra(FitterBookingPartActivity.BookingItemRecIdKey, controller.State.BookingItemRecId);
            StartActivityForResult(intent, RequestCodeAdd);
        }

        private void ListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var allocation = adapter[e.Position];
            // The allocation is captured before the confirmation so the one long-tapped is
            // cancelled; the list then depends on the controller raising FormStateChanged.
            DialogHelper.ShowAreYouSure(Activity, string.Format("{0} {1}", allocation.ItemNo, allocation.Description), (x, y) => controller.CancelAllocation(allocation));
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                // Controller events may arrive off the UI thread and after the fragment is
                // detached, hence the Activity check and the post.
                Activity.RunOnUiThread(() => RefreshState());
            }
        }

        private void RefreshState()
        {
            // The adapter is null until Init runs, so an early refresh does nothing.
            if (adapter != null)
            {
                adapter.UpdateItems(controller.GetAllocations(Labour));
            }
        }

        private class AllocationAdapter : ModelAdapter<FitterBookingItemFormStateAllocation>
        {
            public AllocationAdapter(Activity context, List<FitterBookingItemFormStateAllocation> items)
                : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = this[position];
                var view = GetLayout(convertView, Resource.Layout.FitterBookingJobItemRow);

                // Quantity comes first; for quantity 2 of item P100 the row reads "2 x P100".
                view.FindViewById<TextView>(Resource.Id.lblItemNo).Text = string.Format("{0} x {1}", item.Quantity, item.ItemNo);
                view.FindViewById<TextView>(Resource.Id.lblItemDesc).Text = item.Description;
                // A recharged allocation shows the in-progress icon, every other one the empty
                // icon.
                view.FindViewById<ImageView>(Resource.Id.imgStatus).SetImageResource(item.Recharge ? Resource.Drawable.status_inprogress : Resource.Drawable.status_none);

                return view;
            }
        }
    }
}
