using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.DepotTransfers.Allocation.AddItems;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.DepotTransfers.Allocation
{
    /// <summary>
    /// Allocation of items to a depot transfer, in tabs: the transfer's groups, all its items and
    /// the items added. The live controller is used when allocations are live.
    /// </summary>
    [Activity(Label = "@string/DepotTransferAllocation", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class DepotTransferAllocationActivity : ActivityBase, IFragmentActivity
    {
        const string ItemsFragmentTag = "DepotTransferItemsFragment";
        const string AddedItemsFragmentTag = "DepotTransferAddedItemsFragment";

        AllocationTaskFragment taskFragment;
        AllocationControllerBase controller;
        TabManager tabManager;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (Session == null)
                return;

            ActionBar?.SetDisplayHomeAsUpEnabled(true);
            taskFragment = TaskFragment.GetFragment<AllocationTaskFragment>(FragmentManager, AllocationTaskFragment.FragmentTag);
            if (taskFragment.Controller == null)
            {
                var serviceDueHelper = new ServiceDueHelper(Session);
                controller = Session.MobileSystemOptions.LiveAllocations
                    ? (AllocationControllerBase)new AllocationControllerLive(Session, serviceDueHelper)
                    : new AllocationControllerStandard(Session, serviceDueHelper);
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            tabManager = new TabManager(this, GetFragment, 2);
            tabManager.AddFragment(Resource.String.Items, ItemsFragmentTag);
            tabManager.AddFragment(Resource.String.AllItems, DepotTransferAllocationListFragment.FragmentTag);
            tabManager.AddFragment(Resource.String.AddedItems, AddedItemsFragmentTag);
        }

        protected override void OnResume()
        {
            base.OnResume();
            controller?.StartRefreshThread();
        }

        protected override void OnPause()
        {
            base.OnPause();
            controller?.StopRefreshThread();
        }

        Fragment GetFragment(string tag)
        {
            switch (tag)
            {
                case ItemsFragmentTag:
                    return Session.MobileSystemOptions.LiveAllocations ? (Fragment)new ItemsFragmentLive() : new ItemsFragmentStandard();
                case DepotTransferAllocationListFragment.FragmentTag:
                    return new DepotTransferAllocationListFragment();
                case AddedItemsFragmentTag:
                    return new AddedItemsFragment();
            }
            return null;
        }

        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is ItemsFragmentBase itemsFragment)
            {
                itemsFragment.Init(controller, taskFragment);
            }
            else if (fragment is DepotTransferAllocationListFragment listFragment)
            {
                listFragment.Init(controller);
            }
            else if (fragment is AddedItemsFragment addedItemsFragment)
            {
                addedItemsFragment.Init(controller);
            }
        }

        public override void OnBackPressed()
        {
            if (tabManager != null && tabManager.GoBack())
                return;

            controller.Reset();
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
