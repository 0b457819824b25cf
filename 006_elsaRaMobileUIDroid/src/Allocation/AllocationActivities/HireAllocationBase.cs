/*
 * Runs hire allocation around a controller held by a task fragment. OnCreate finds the task
 * fragment, takes its controller or makes and initializes a new one, builds the three tabs and
 * hooks the controller's events. Most handlers move to the UI thread to show dialogs, open screens
 * or auto-allocate. The add, remove, de-allocate and group screens open after the controller's
 * state is saved, and a result under GroupRequestCode calls Initialize again. Leaving resets and
 * saves the state, and OnDestroy unhooks every event hooked here.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.Packages;
using elsaRa.Mobile.Core.Allocation;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.AppBusinessServiceHelpers;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Allocation.AddItems;
using elsaRa.Mobile.UI.Droid.Allocation.AllocationFragments;
using elsaRa.Mobile.UI.Droid.Allocation.ChangeContainer;
using elsaRa.Mobile.UI.Droid.Allocation.Deallocation;
using elsaRa.Mobile.UI.Droid.Allocation.TaskFragments;
using elsaRa.Mobile.UI.Droid.Common;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.Allocation.AllocationActivities
{
    /// <summary>
    /// Allocation of items to a hire contract, in three tabs: the contract, the lines still to
    /// allocate and the lines allocated. A scanned item is allocated to the first line that needs
    /// it; a non-unique item opens the line's group screen for its quantity.
    /// </summary>
    abstract class HireAllocationBase<TController, TTaskFragment> : ActivityBase, IFragmentActivity
        where TController : HireAllocationControllerBase, IAllocationController, IAllocationTaskFragmentController
        where TTaskFragment : AutoAllocationTaskFragmentBase<TController>, new()
    {
        /// <summary>
        /// Intent extra that carries the bay. SetUpController reads it only when it builds a new
        /// controller.
        /// </summary>
        public const string BayKey = "Bay";
        protected const string ContractFragmentTag = "ContractFragment";
        protected const string SummaryFragmentTag = "SummaryFragment";
        protected const string DetailFragmentTag = "DetailFragment";
        /// <summary>
        /// Shared with ItemsFragmentBase. Results from the group screen, the change container
        /// screen and the remove and de-allocate screens all return under this code and
        /// re-initialize the controller.
        /// </summary>
        protected const int GroupRequestCode = ItemsFragmentBase.GroupRequestCode;
        /// <summary>
        /// Marks the add item screen's result, which is handed to AddNewItems instead of
        /// re-initializing the controller.
        /// </summary>
        const int AddItemRequestCode = 5;

        /// <summary>
        /// Taken from the task fragment when it already holds one, so an activity that finds such a
        /// fragment keeps using that controller instead of starting over.
        /// </summary>
        protected TController controller;
        protected TTaskFragment taskFragment;
        protected TabManager tabManager;

        /// <summary>
        /// Each subclass sets taskFragment here. OnCreate calls this before SetUpController, which
        /// reads taskFragment.Controller.
        /// </summary>
        protected abstract void GetTaskFragment();

        /// <summary>
        /// When the task fragment is not an AllocationTaskFragment the cast gives null and nothing
        /// is committed; HirePacking overrides this.
        /// </summary>
        protected virtual void CommitAllocations()
        {
            (taskFragment as AllocationTaskFragment)?.CommitAllocations();
        }

        /// <summary>
        /// The double cast through object compiles for any TController, but it throws
        /// InvalidCastException at run time unless TController is HireAllocationController or a
        /// type it derives from. A subclass with another controller must override this, as
        /// HirePacking does.
        /// </summary>
        protected virtual TController GetController(string bay)
        {
            var contractHelper = new ContractHelperAllocations(Session, Session.MobileSystemOptions.GetFilterByModeAllocation(Session));
            var packageGroupHandlerFactory = new PackageGroupHandlerFactory(Session, contractHelper, new PackageGroupHelper(Session), new HirePackingTextManager());
            return (TController)(object)new HireAllocationController(Session, new AllocationsHelper(Session), new HireAllocationTextManager(Session, this), new System.Collections.Generic.List<string>(), bay, packageGroupHandlerFactory);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Without a session nothing else is set up and controller stays null, which OnDestroy
            // checks for.
            if (Session == null)
                return;

            ActionBar?.SetDisplayHomeAsUpEnabled(true);
            // Order matters: the task fragment must exist before SetUpController reads its
            // controller, and the controller must exist before RegisterControllerEvents hooks to
            // it.
            GetTaskFragment();
            SetUpController();
            SetUpTabManager();
            RegisterControllerEvents();
        }

        protected virtual void SetUpController()
        {
            // Only a newly made controller is initialized and stored in the task fragment. A
            // controller already held there is reused as it stands, without another Initialize.
            if (taskFragment.Controller == null)
            {
                controller = GetController(Intent.GetStringExtra(BayKey));
                controller.Initialize();
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }
        }

        protected virtual void SetUpTabManager()
        {
            tabManager = new TabManager(this, GetFragment, 2);
            // The tags added here must match the cases in GetFragment.
            tabManager.AddFragment(Resource.String.Contract, ContractFragmentTag);
            tabManager.AddFragment(Resource.String.Summary, SummaryFragmentTag);
            tabManager.AddFragment(Resource.String.Allocated, DetailFragmentTag);
        }

        protected virtual Fragment GetFragment(string tag)
        {
            switch (tag)
            {
                case ContractFragmentTag:
                    return new ContractFragment();
                case SummaryFragmentTag:
                    return new SummaryFragment();
                case DetailFragmentTag:
                    return new DetailFragment();
            }
            // Any tag not matched above gives null.
            return null;
        }

        public void InitializeFragment(Fragment fragment)
        {
            PassControllerToFragment(fragment);
        }

        protected virtual void PassControllerToFragment(Fragment fragment)
        {
            // The contract fragment gets the controller with fixed arguments, and any
            // ItemsFragmentBase gets it with the hire allocation type. Other fragments get
            // nothing.
            if (fragment is ContractFragment contractFragment)
            {
                contractFragment.Init(controller, 1, true, true);
            }
            else if (fragment is ItemsFragmentBase itemsFragment)
            {
                itemsFragment.Init(controller, Enums.AllocationType.HireAllocation);
            }
        }

        protected virtual void RegisterControllerEvents()
        {
            controller.ShowMessage += controller_ShowMessage;
            controller.PlaySound += controller_PlaySound;
            controller.ItemSearchCompleted += controller_ItemSearchCompleted;
            controller.OpenNonUniqueQuantities += controller_OpenNonUniqueQuantities;
            controller.ItemUnAllocatable += controller_ItemUnAllocatable;
            // Five different failure events all lead to the same unallocatable warning. Every
            // event hooked here is unhooked in OnDestroy, and a subclass that hooks more, as
            // HirePacking does, unhooks them in its own OnDestroy.
            controller.ItemCannotAllocateToGroup += controller_ItemUnAllocatable;
            controller.ItemIsDisassembled += controller_ItemUnAllocatable;
            controller.ItemUnAllocatableHighValueItem += controller_ItemUnAllocatable;
            controller.NonUniqueItemCannotIdentifyComposedItem += controller_ItemUnAllocatable;
            controller.OverrideRequested += controller_OverrideRequested;
            controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Returns when OnCreate stopped before a controller was made.
            if (controller == null)
                return;

            controller.ShowMessage -= controller_ShowMessage;
            controller.PlaySound -= controller_PlaySound;
            controller.ItemSearchCompleted -= controller_ItemSearchCompleted;
            controller.OpenNonUniqueQuantities -= controller_OpenNonUniqueQuantities;
            controller.ItemUnAllocatable -= controller_ItemUnAllocatable;
            controller.ItemCannotAllocateToGroup -= controller_ItemUnAllocatable;
            controller.ItemIsDisassembled -= controller_ItemUnAllocatable;
            controller.ItemUnAllocatableHighValueItem -= controller_ItemUnAllocatable;
            controller.NonUniqueItemCannotIdentifyComposedItem -= controller_ItemUnAllocatable;
            controller.OverrideRequested -= controller_OverrideRequested;
            controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Saves each time the screen goes to the background, so the controller's state is
            // recorded before another screen takes over.
            controller?.SaveState();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.allocation, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            // Until a contract is loaded only Home is handled here; commit, change container, add,
            // remove and de-allocate all fall to the base handler.
            if (!controller.ContractLoaded)
                return base.OnOptionsItemSelected(item);

            if (item.ItemId == Resource.Id.MenuCommit)
            {
                CommitAllocations();
                return true;
            }

            if (item.ItemId == Resource.Id.MenuChangeContainer)
            {
                StartChangeContainer();
                return true;
            }

            // Add, remove and de-allocate share the ending below. Each gets the contract number,
            // the state is saved and the screen starts; only add uses AddItemRequestCode, the
            // others return under GroupRequestCode.
            Intent intent = null;
            if (item.ItemId == Resource.Id.MenuAddItem)
            {
                intent = new Intent(this, typeof(AddItemActivity));
                // Only the add item screen is given the current and parent containers.
                intent.PutExtra(AddItemActivity.ContainerKey, controller.State.CurrentContainer);
                intent.PutExtra(AddItemActivity.ParentContainerKey, controller.State.ParentContainer);
            }
            else if (item.ItemId == Resource.Id.MenuRemoveItem)
            {
                // The remove screen that takes quantities is used when the
                // NonUniqueQuantitiesPopup option is on.
                intent = new Intent(this, Session.MobileSystemOptions.NonUniqueQuantitiesPopup ? typeof(RemoveItemWithQuantityActivity) : typeof(RemoveItemActivity));
            }
            else if (item.ItemId == Resource.Id.MenuDeAllocateItem)
            {
                intent = new Intent(this, typeof(DeAllocateItemActivity));
            }

            if (intent == null)
                return base.OnOptionsItemSelected(item);

            intent.PutExtra(AddItemActivity.ContNoKey, controller.State.ContNo);
            controller.SaveState();
            StartActivityForResult(intent, item.ItemId == Resource.Id.MenuAddItem ? AddItemRequestCode : GroupRequestCode);
            return true;
        }

        /// <summary>
        /// Opens the change-container screen for the contract and its current container.
        /// </summary>
        void StartChangeContainer()
        {
            // Passes the contract number and the current container. The result returns under
            // GroupRequestCode, so the controller is initialized again on return.
            var intent = new Intent(this, typeof(ChangeContainerActivity));
            intent.PutExtra(ChangeContainerActivity.ContNoKey, controller.State.ContNo);
            intent.PutExtra(ChangeContainerActivity.ContainerKey, controller.State.CurrentContainer);
            StartActivityForResult(intent, GroupRequestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // New items are taken only from an OK result of the add screen, and only by a
            // controller that implements IAllocationAddNewItemsController. The extra is a JSON
            // list of AddedItem, and a blank extra adds nothing.
            if (requestCode == AddItemRequestCode && resultCode == Result.Ok && controller is IAllocationAddNewItemsController addNewItems)
            {
                var newItems = data.GetStringExtra(AddItemActivity.NewItemKey);
                if (!string.IsNullOrWhiteSpace(newItems))
                {
                    addNewItems.AddNewItems(JsonConvert.DeserializeObject<System.Collections.Generic.List<AppBusinessServices.Allocations.AddItem.AddedItem>>(newItems));
                }
            }
            else if (requestCode == GroupRequestCode)
            {
                // The other screen saved what it changed; it is read back here.
                controller.Initialize();
            }
        }

        public override void OnBackPressed()
        {
            // Back first steps back through the tabs. Only when the tab manager has nowhere left
            // to go does the screen close, after a confirmation if a contract is loaded.
            if (tabManager != null && tabManager.GoBack())
                return;

            if (controller.ContractLoaded)
            {
                DialogHelper.ShowAreYouSure(this, Resources.GetString(Resource.String.AbandonAllocation), delegate { CloseScreen(); });
            }
            else
            {
                CloseScreen();
            }
        }

        void CloseScreen()
        {
            // Reset comes before SaveState, so the state saved is the reset one, not the abandoned
            // work.
            controller.Reset();
            controller.SaveState();
            Finish();
        }

        void controller_ItemSearchCompleted(object sender, ItemSearchEventArgs e)
        {
            // Hands the found item to the task fragment's AutoAllocate on the UI thread, whatever
            // thread raised the event.
            RunOnUiThread(() => taskFragment.AutoAllocate(e.Item));
        }

        /// <summary>
        /// Protected so subclasses can route other events here, as HirePacking does for loading.
        /// State is saved before the group screen opens for the event's group and item number, and
        /// the result re-initializes the controller.
        /// </summary>
        protected void controller_OpenNonUniqueQuantities(object sender, OpenNonUniqueQuantitiesEventArgs e)
        {
            RunOnUiThread(() =>
            {
                controller.SaveState();
                StartActivityForResult(ItemsFragmentBase.GroupIntent(this, controller, e.Group, e.Item.ItemNo, Enums.AllocationType.HireAllocation), GroupRequestCode);
            });
        }

        protected void controller_ShowPackageGroupQuestion(object sender, PackageGroupQuestionEventArgs e) =>
            RunOnUiThread(() => DialogHelper.ShowYesNo(this, e.Title, e.Message, e.ActionYes, e.ActionNo));

        void controller_ShowMessage(object sender, ShowMessageEventArgs e) => RunOnUiThread(() => DialogHelper.ShowMessage(this, Title, e));

        /// <summary>
        /// Plays on the thread that raised the event, without RunOnUiThread.
        /// </summary>
        void controller_PlaySound(object sender, PlaySoundEventArgs e) => SoundPlayer.PlaySound(this, e.SoundType);

        void controller_ItemUnAllocatable(object sender, ItemSearchEventArgs e) =>
            RunOnUiThread(() => DialogHelper.ShowWarning(this, Title, Resources.GetString(Resource.String.ItemUnallocatable)));

        /// <summary>
        /// Yes allocates again with the same group, item and quantity, passing true as the last
        /// argument; No does nothing.
        /// </summary>
        void controller_OverrideRequested(object sender, OverrideEventArgs e) =>
            RunOnUiThread(() => DialogHelper.ShowYesNo(this, Title, Resources.GetString(Resource.String.Not_enough_stock_are_you_sure),
                () => controller.Allocate(e.Group, e.Item, e.Quantity, true), () => { }));

        void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e) => StockItemSearchActivity.ShowSearch(this, 2, e);
    }
}
