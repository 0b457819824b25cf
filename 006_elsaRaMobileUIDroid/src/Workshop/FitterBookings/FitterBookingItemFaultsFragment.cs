/*
 * Lists the faults of one booking item from the controller's state and lets a tap set a fault's
 * status through a list dialog. The host activity supplies the controller through Init, called
 * back from OnActivityCreated via InitializeFragment. Status changes raise FormStateChanged, which
 * refreshes the adapter on the UI thread. Completing the item runs SaveItem in the item task
 * fragment; on success the state is saved and the activity finishes with Result.Ok.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.Core.Workshop.FitterBookings;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.FitterBookings
{
    /// <summary>
    /// Faults tab of a booking item: each reported fault with its status, which a tap changes, and
    /// the button that completes the item once no fault is outstanding.
    /// </summary>
    internal class FitterBookingItemFaultsFragment : ListFragment
    {
        private FitterBookingItemController controller;
        private FaultAdapter adapter;

        public void Init(FitterBookingItemController controller)
        {
            // Subscribing only when the controller changes keeps a repeated Init with the same
            // controller from adding the handler twice.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // The adapter is rebuilt on every Init so it reads the faults of the current
            // controller.
            adapter = new FaultAdapter(Activity, controller);
            ListAdapter = adapter;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.FitterBookingItemFaults, container, false);
            v.FindViewById<Button>(Resource.Id.btnCompleteItem).Click += btnCompleteItem_Click;
            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // The host activity is expected to answer by calling Init with its controller.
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

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The fault is captured before the dialog opens so the chosen status applies to the
            // row that was tapped.
            var fault = adapter[position];
            var title = Resources.GetString(Resource.String.Status);

            // The statuses are listed in the order of FitterBookingItemFault.StatusCode.
            DialogHelper.ShowList(Activity, title, controller.GetItemStatuses(), (x, y) =>
            {
                // Which is the index of the chosen entry, cast directly to a status; choosing the
                // first entry sets the status whose value is 0.
                controller.UpdateFault(fault.Key, (FitterBookingItemFault.StatusCode)y.Which);
                // Raising the event makes controller_FormStateChanged reload the faults into the
                // adapter.
                controller.RaiseFormStateChanged();
            });
        }

        /// <summary>
        /// The item is saved in the background; a refused save (a fault still outstanding) shows
        /// the controller's message and keeps the screen open.
        /// </summary>
        private void btnCompleteItem_Click(object sender, EventArgs e)
        {
            TaskFragment.GetFragment<FitterBookingItemTaskFragment>(Activity.FragmentManager, FitterBookingItemTaskFragment.FragmentTag).ExecuteGenericTask(() =>
            {
                // SaveItem runs on the task fragment's background thread; on false nothing more
                // happens here.
                if (controller.SaveItem())
                {
                    controller.SaveState();
                    // Setting the result and finishing touch the activity, so they are posted to
                    // the UI thread.
                    Activity.RunOnUiThread(() =>
                    {
                        Activity.SetResult(Result.Ok);
                        Activity.Finish();
                    });
                }
            });
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // The event can arrive while the fragment is detached and Activity is null; the
            // adapter is null until Init has run.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => adapter?.UpdateItems(controller.State.Faults));
            }
        }

        private class FaultAdapter : ModelAdapter<FitterBookingItemFormStateFault>
        {
            private readonly FitterBookingItemController controller;

            public FaultAdapter(Activity context, FitterBookingItemController controller)
                : base(context, controller.State.Faults)
            {
                this.controller = controller;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = this[position];
                var view = GetLayout(convertView, Resource.Layout.FitterBookingJobItemRow);

                // Indexes the same status list the dialog shows, so a status value is also its
                // position in that list.
                view.FindViewById<TextView>(Resource.Id.lblItemNo).Text = controller.GetItemStatuses()[(int)item.Status];
                view.FindViewById<TextView>(Resource.Id.lblItemDesc).Text = item.FaultText;
                // Only Outstanding shows the empty status icon; every other status shows the
                // complete icon.
                view.FindViewById<ImageView>(Resource.Id.imgStatus).SetImageResource(item.Status == FitterBookingItemFault.StatusCode.Outstanding ? Resource.Drawable.status_none : Resource.Drawable.status_complete);

                return view;
            }
        }
    }
}
