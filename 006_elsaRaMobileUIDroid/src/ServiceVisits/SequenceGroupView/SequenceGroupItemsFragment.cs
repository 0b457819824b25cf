/*
 * Lists the route items of a sequence group and starts the per-item photo screen. The host
 * activity calls Init from OnActivityCreated through InitializeFragment. Init subscribes to the
 * controller, refreshes and wires the allocation and off-hire buttons, and only after that does
 * OnActivityCreated build the adapter from the group's route items. Later form-state events
 * refresh the adapter on the UI thread, and photo requests from a tap or from the controller open
 * RouteItemPhotosActivity. OnDestroy removes the controller subscriptions added in Init.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Helpers.OptionHelpers;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Allocation.AllocationActivities;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView
{
    internal class SequenceGroupItemsFragment : ListFragment
    {
        internal const string FragmentTag = " ItemsFragment";

        private const int ViewItemPhotos = 1;

        private SequenceGroupController controller;
        private SequenceGroupItemAdapter adapter;
        private Button btnAllocate;
        private Button btnOffHireCollection;
        private LinearLayout allocationLayout;
        private LinearLayout offHireLayout;

        public void Init(SequenceGroupController controller)
        {
            // Subscribing only when a different controller arrives keeps a repeated Init with the
            // same controller from attaching its handlers twice.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
                this.controller.ShowPhotoActivity += controller_ShowPhotoActivity;
            }

            // On the first Init the adapter does not exist yet, so this refresh does nothing and
            // the adapter created afterwards starts from the current items.
            RefreshState();
            SetupControls(View);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.SequenceGroupItems, container, false);
        }

        private void SetupControls(View v)
        {
            btnAllocate = v.FindViewById<Button>(Resource.Id.btnAllocate);
            // Removing the handler before adding it leaves exactly one subscription however often
            // SetupControls runs.
            btnAllocate.Click -= BtnAllocate_Click;
            btnAllocate.Click += BtnAllocate_Click;

            btnOffHireCollection = v.FindViewById<Button>(Resource.Id.btnOffHireCollection);
            btnOffHireCollection.Click -= BtnOffHireCollection_Click;
            btnOffHireCollection.Click += BtnOffHireCollection_Click;

            allocationLayout = v.FindViewById<LinearLayout>(Resource.Id.allocationLayout);
            offHireLayout = v.FindViewById<LinearLayout>(Resource.Id.offHireLayout);

            // Allocation is offered when any item has ContItemStatus 0; this method only ever
            // shows the layout and never hides it.
            if (controller.State.SequenceGroup.RouteListItems.Any(a => a.ContItemStatus == 0))
                allocationLayout.Visibility = ViewStates.Visible;

            // Off-hire collection needs both a pickup item, meaning ContItemStatus 1 with a
            // positive DocNo4, and the collection off-hire option enabled for the session.
            if (controller.State.SequenceGroup.RouteListItems.Any(a => a.ContItemStatus == 1 && a.DocNo4 != null && a.DocNo4 > 0) && OffHireOptionsHelper.UseCollectionOffhire(SessionLocator.GetSession(false)))
            {
                offHireLayout.Visibility = ViewStates.Visible;
            }
        }

        private void BtnAllocate_Click(object sender, EventArgs e)
        {
            var serv = new Intent(Activity, typeof(SequenceGroupAllocation));
            serv.PutExtra("ContractNumber", controller.State.SequenceGroup.ContractNumber);
            StartActivity(serv);
        }

        private void BtnOffHireCollection_Click(object sender, EventArgs e)
        {
            // The controller's last collection number is sent as the ContractNumber extra of the
            // off-hire screen.
            var collectionNumber = controller.GetLastCollectionNumber();
            var activity = new Intent(Activity, typeof(OffHire.OffHireContract));
            activity.PutExtra("DocumentType", (int)CommonData.Enums.OffhireTypeEnum.CollectionReport);
            activity.PutExtra("ContractNumber", collectionNumber);
            StartActivity(activity);
        }
        

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }

            adapter = new SequenceGroupItemAdapter(Activity, controller.State.SequenceGroup.RouteListItems, controller);
            this.ListAdapter = adapter;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowPhotoActivity -= controller_ShowPhotoActivity;
            }
        }

        /// <summary>
        /// The event may arrive off the UI thread, and while the fragment is detached Activity is
        /// null, so the refresh is skipped then.
        /// </summary>
        void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() => RefreshState());
            }
        }

        void controller_ShowPhotoActivity(object sender, RouteItemModel e)
        {
            StartPhotoActivity(e);
        }

        private void RefreshState()
        {
            // Skips the refresh until the adapter exists and the group is loaded; the adapter then
            // takes the current item list.
            if (adapter != null && controller.State.SequenceGroup != null)
            {
                adapter.UpdateItems(controller.State.SequenceGroup.RouteListItems);
                adapter.NotifyDataSetChanged();
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var item = ((SequenceGroupItemAdapter)ListAdapter)[position];

            // Taps do nothing when the group is complete or the item is read-only, which matches
            // the disabled buttons in the adapter.
            if (controller.State.State == SequenceGroupFormState.StateEnum.Complete || item.ReadOnly)
            {
                return;
            }

            StartPhotoActivity(item);
        }

        /// <summary>
        /// Passes the item's RouteItemRecId under the key RouteItemPhotosActivity reads, with
        /// request code ViewItemPhotos.
        /// </summary>
        private void StartPhotoActivity(RouteItemModel routeItem)
        {
            var servicesIntent = new Intent(Activity, typeof(RouteItemPhotos.RouteItemPhotosActivity));
            servicesIntent.PutExtra(RouteItemPhotos.RouteItemPhotosActivity.RouteItemRecIdKey, routeItem.RouteItemRecId);
            StartActivityForResult(servicesIntent, ViewItemPhotos);
        }
    }
}
