/*
 * Hosts depot transfer allocation in three tabs over one shared AllocationControllerBase. The
 * controller is kept on the AllocationTaskFragment found or created by tag, and it is reused when
 * that fragment already holds one. The LiveDepotTransferAllocation option picks both the
 * controller type and the matching items tab. Fragments receive their dependencies through
 * InitializeFragment. The controller's refresh thread runs only between OnResume and OnPause. When
 * a non-unique item needs a quantity, a number picker asks for it, and the answer becomes a new
 * allocation item.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation;
using elsaRa.Mobile.CommonData.Models;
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
    internal class DepotTransferAllocationActivity : ActivityBase, IFragmentActivity, NumberPickerFragment.INumberPickerListener
    {
        const string ItemsFragmentTag = "DepotTransferItemsFragment";
        const string AddedItemsFragmentTag = "DepotTransferAddedItemsFragment";

        AllocationTaskFragment taskFragment;
        AllocationControllerBase controller;
        TabManager tabManager;
        AutoAllocationValidationEventArgs quantityRequest;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Without a session the activity stops setting up and has no controller; the null
            // checks on controller in the later lifecycle methods allow for that.
            if (Session == null)
                return;

            ActionBar?.SetDisplayHomeAsUpEnabled(true);
            taskFragment = TaskFragment.GetFragment<AllocationTaskFragment>(FragmentManager, AllocationTaskFragment.FragmentTag);
            if (taskFragment.Controller == null)
            {
                var serviceDueHelper = new ServiceDueHelper(Session);
                // The cast gives the conditional expression a common type, since its two branches
                // are different subclasses.
                controller = Session.MobileSystemOptions.LiveDepotTransferAllocation
                    ? (AllocationControllerBase)new AllocationControllerLive(Session, serviceDueHelper)
                    : new AllocationControllerStandard(Session, serviceDueHelper);
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }
            // The handler is attached on every creation, including when the controller is reused,
            // and is removed in OnDestroy.
            controller.NonUniqueQuantityRequired += controller_NonUniqueQuantityRequired;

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

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
                controller.NonUniqueQuantityRequired -= controller_NonUniqueQuantityRequired;
        }

        void controller_NonUniqueQuantityRequired(object sender, AutoAllocationValidationEventArgs e)
        {
            // The request is kept because NumberSelected receives only the value, the memo and the
            // key, while the item and transfer details come from here.
            quantityRequest = e;
            // The picker allows from 1 up to the group's QuantityLeftToAllocate (for example 1 to
            // 5 when 5 are left) and carries the group's RecId as its key.
            RunOnUiThread(() => NumberPickerFragment.Display(FragmentManager, e.Item.Description, 1, e.Group.QuantityLeftToAllocate, string.Empty, e.Group.RecId, false, false));
        }

        public void NumberSelected(double value, string memo, string key)
        {
            // The picker's key, the group RecId, becomes RecIdOfItemAllocatedFrom; the item gets a
            // dummy RecId, and the double value is converted to decimal.
            var item = new DepotTransferItem
            {
                ItemNo = quantityRequest.Item.ItemNo,
                Desc = quantityRequest.Item.Description,
                Quantity = (decimal)value,
                Type = 0,
                TransNo = controller.State.DepotTransfer.TransNo,
                RecIdOfItemAllocatedFrom = key,
                RecId = CommonData.Utilities.Support.GetDummyRecId(Session.AppSettings.ProductType),
                ServicesOverridden = quantityRequest.Item.ServicesOverridden
            };
            // The group key and the item serialised as JSON go to the task fragment, which adds
            // the allocation.
            taskFragment.AddNewAllocationItem(key, item.GetItemJSON());
        }

        Fragment GetFragment(string tag)
        {
            switch (tag)
            {
                case ItemsFragmentTag:
                    // This reads the same option as the controller choice in OnCreate, so the
                    // items tab always matches the controller type.
                    return Session.MobileSystemOptions.LiveDepotTransferAllocation ? (Fragment)new ItemsFragmentLive() : new ItemsFragmentStandard();
                case DepotTransferAllocationListFragment.FragmentTag:
                    return new DepotTransferAllocationListFragment();
                case AddedItemsFragmentTag:
                    return new AddedItemsFragment();
            }
            // An unknown tag yields no fragment.
            return null;
        }

        public void InitializeFragment(Fragment fragment)
        {
            // Items fragments also need the task fragment, because they run their finds,
            // allocations and saves through it.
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
            // Back first lets the tab manager handle it; only when it does not is the controller
            // reset and the activity finished.
            if (tabManager != null && tabManager.GoBack())
                return;

            controller.Reset();
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // The action bar's Home arrow behaves exactly like Back.
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
