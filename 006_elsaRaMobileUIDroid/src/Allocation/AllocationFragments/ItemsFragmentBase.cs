using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Allocation.Adapters;
using elsaRa.Mobile.UI.Droid.Allocation.AllocationGroupActivities;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search;

namespace elsaRa.Mobile.UI.Droid.Allocation.AllocationFragments
{
    /// <summary>
    /// A tab of allocation lines with the item search: a scanned item is allocated by the screen;
    /// a tapped line opens its group screen.
    /// </summary>
    abstract class ItemsFragmentBase : SearchFragmentListBase<SearchItem>
    {
        /// <summary>
        /// Both codes are used with Activity.StartActivityForResult, so the results reach the
        /// hosting activity, not this fragment.
        /// </summary>
        public const int GroupRequestCode = 1;
        public const int ReplaceItemsRequestCode = 6;

        protected IAllocationTaskFragmentController controller;
        protected Enums.AllocationType allocationType;
        TextView lblContainer;
        ModelAdapter<ContractPrepListItem> adapter;

        protected abstract List<ContractPrepListItem> GetItems();

        protected abstract ModelAdapter<ContractPrepListItem> CreateAdapter(List<ContractPrepListItem> items);

        public void Init(IAllocationTaskFragmentController controller, Enums.AllocationType allocationType)
        {
            // Both events share one handler. The subscriptions are made only when the controller
            // changes, so a repeated Init does not add them twice.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
                this.controller.ItemUpdated += controller_FormStateChanged;
            }
            this.allocationType = allocationType;
            // serItem and lblContainer come from OnCreateView, so Init must not be called before
            // the view exists.
            serItem.Initialize(controller);
            adapter = CreateAdapter(GetItems());
            ListAdapter = adapter;
            RefreshValues();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.allocation_items, container, false);
            serItem = view.FindViewById<SearchItem>(Resource.Id.serItem);
            lblContainer = view.FindViewById<TextView>(Resource.Id.lblContainer);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            ((IFragmentActivity)Activity).InitializeFragment(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ItemUpdated -= controller_FormStateChanged;
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var group = GetGroup(adapter[position]);
            // GetGroup can return null, for example in SummaryFragment when every line of that
            // item number is fully processed. A null group or a header row opens nothing.
            if (group != null && group.ListItemType != ContractPrepListItemType.Header)
            {
                Activity.StartActivityForResult(GroupIntent(Activity, controller, group, null, allocationType), GroupRequestCode);
            }
        }

        /// <summary>
        /// The line a tapped row stands for.
        /// </summary>
        protected virtual ContractPrepListItem GetGroup(ContractPrepListItem row) => row;

        /// <summary>
        /// The group screen of one line: hire packing lines open the loading group screen.
        /// </summary>
        internal static Intent GroupIntent(Activity activity, IAllocationTaskFragmentController controller, ContractPrepListItem group, string itemNo, Enums.AllocationType allocationType)
        {
            // Hire loading controllers get the loading group screen, and every other controller
            // gets the plain group screen.
            var intent = new Intent(activity, controller is HireLoadingController ? typeof(LoadingAllocationGroupActivity) : typeof(AllocationGroupActivity));
            intent.PutExtra(GroupActivityBase<IGroupController>.AllocationTypeKey, (int)allocationType);
            intent.PutExtra(GroupActivityBase<IGroupController>.PackingModeKey, controller.GetPackingModeFlag);
            // GroupActivityBase looks this id up among DetailItems. An id it cannot find leaves
            // that screen on the controller's current group.
            intent.PutExtra(GroupActivityBase<IGroupController>.GroupKey, group.InspRecId);
            // itemNo may be null. The group screen searches it only when it is not blank.
            intent.PutExtra(GroupActivityBase<IGroupController>.ItemNoKey, itemNo);
            // Bay is copied from the caller's own Intent, so it passes down the chain unchanged,
            // and it is null if the caller had none.
            intent.PutExtra(GroupActivityBase<IGroupController>.BayKey, activity.Intent.GetStringExtra(GroupActivityBase<IGroupController>.BayKey));
            return intent;
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(RefreshValues);
        }

        void RefreshValues()
        {
            // The events are subscribed before the adapter is built, so a change raised in between
            // finds no adapter and is skipped.
            if (adapter == null)
                return;
            serItem.Enabled = controller.ContractLoaded;
            // A null container text is shown as empty.
            lblContainer.Text = controller.GetContainerText() ?? string.Empty;
            adapter.UpdateItems(GetItems());
        }
    }

    /// <summary>
    /// The lines still to allocate.
    /// </summary>
    class SummaryFragment : ItemsFragmentBase
    {
        protected override List<ContractPrepListItem> GetItems() => controller.SortItems(controller.SummaryItems);

        protected override ModelAdapter<ContractPrepListItem> CreateAdapter(List<ContractPrepListItem> items) => new SummaryGroupAdapter(Activity, items);

        /// <summary>
        /// A summary row sums the lines of one item number: the first line still open is taken.
        /// </summary>
        protected override ContractPrepListItem GetGroup(ContractPrepListItem row) =>
            controller.DetailItems.FirstOrDefault(x => x.ItemNo == row.ItemNo && !x.FullyProcessed);
    }

    /// <summary>
    /// The lines allocated, with what was allocated to them.
    /// </summary>
    class DetailFragment : ItemsFragmentBase
    {
        protected override List<ContractPrepListItem> GetItems() => controller.SortItems(controller.DetailItems);

        /// <summary>
        /// Only hire loading rows get the replace button, which is wired to ShowReplaceItemScreen.
        /// </summary>
        protected override ModelAdapter<ContractPrepListItem> CreateAdapter(List<ContractPrepListItem> items) =>
            controller is HireLoadingController ? new LoadingItemAdapter(Activity, items, ShowReplaceItemScreen, Session) : new AllocationGroupAdapter(Activity, items);

        /// <summary>
        /// A packing row's replace button opens the search for the item that replaces it.
        /// </summary>
        void ShowReplaceItemScreen(ContractPrepListItem item)
        {
            var intent = new Intent(Activity, typeof(ReplaceItems.ReplaceItemsActivity));
            // The row travels as a JSON string extra. The receiving screen must read it back under
            // CurrentItemKey.
            intent.PutExtra(ReplaceItems.ReplaceItemsActivity.CurrentItemKey, Newtonsoft.Json.JsonConvert.SerializeObject(item));
            // The result goes to the hosting activity under ReplaceItemsRequestCode.
            Activity.StartActivityForResult(intent, ReplaceItemsRequestCode);
        }
    }
}
