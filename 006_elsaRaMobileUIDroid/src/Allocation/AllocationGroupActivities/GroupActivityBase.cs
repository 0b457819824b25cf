using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.Allocation.Adapters;
using elsaRa.Mobile.UI.Droid.Allocation.TaskFragments;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Utilities;

namespace elsaRa.Mobile.UI.Droid.Allocation.AllocationGroupActivities
{
    /// <summary>
    /// Allocation to one group (line) of a contract or order: an item is scanned, a quantity
    /// entered and the item allocated to the group named by GroupKey.
    /// </summary>
    abstract class GroupActivityBase<TController> : SearchActivityBase, Support.RadioFragment.IRadioFragmentParent where TController : class, IGroupController
    {
        /// <summary>
        /// ItemsFragmentBase.GroupIntent writes these extras under the same keys, so a key renamed
        /// on one side breaks the handover.
        /// </summary>
        public const string AllocationTypeKey = "AllocationType";
        public const string PackingModeKey = "PackingMode";
        public const string BayKey = "Bay";
        public const string GroupKey = "GroupKey";
        public const string ItemNoKey = "ItemNoKey";

        protected TController controller;
        protected AllocationTaskFragmentBase<TController> taskFragment;

        TextView lblGroup;
        EditText txtQuantity;
        Button btnAllocate;
        ListView lstItems;
        AllocationGroupAdapter adapter;
        StockItem foundItem;

        protected abstract void SetUpController();

        protected abstract TController GetController();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // With no session the screen is left empty and controller stays null. OnPause and
            // OnDestroy depend on their null checks for this case.
            if (Session == null)
                return;

            SetContentView(Resource.Layout.allocation_group);
            ActionBar?.SetDisplayHomeAsUpEnabled(true);
            // SetUpController must leave controller set, because every line below uses it.
            SetUpController();

            var groupKey = Intent.GetStringExtra(GroupKey);
            // A missing or unknown key keeps whatever group the controller already holds.
            controller.Group = controller.DetailItems.FirstOrDefault(x => x.InspRecId == groupKey) ?? controller.Group;

            lblGroup = FindViewById<TextView>(Resource.Id.lblGroup);
            txtQuantity = FindViewById<EditText>(Resource.Id.txtQuantity);
            btnAllocate = FindViewById<Button>(Resource.Id.btnAllocate);
            lstItems = FindViewById<ListView>(Resource.Id.lstItems);
            serItem = FindViewById<SearchItem>(Resource.Id.serItem);
            serItem.Initialize(controller);
            serItem.BtnBarcode.SetupScanner(1);

            btnAllocate.Click += (sender, e) => AllocateFoundItem();
            // The list only ever shows the single line that is controller.Group, compared with ==.
            adapter = new AllocationGroupAdapter(this, controller.DetailItems.Where(x => x == controller.Group).ToList());
            lstItems.Adapter = adapter;

            RegisterEvents();
            // Events are registered before the first UpdateState, so no change raised after the
            // first draw is missed.
            UpdateState();

            // An item handed over by the caller is searched once.
            var itemNo = Intent.GetStringExtra(ItemNoKey);
            if (!string.IsNullOrWhiteSpace(itemNo))
            {
                // The extra is removed before the search so that a later OnCreate on this same
                // Intent does not repeat it.
                Intent.RemoveExtra(ItemNoKey);
                serItem.Search(itemNo, false);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // State is saved on every pause, not only when the screen closes. controller is null
            // when OnCreate returned early.
            controller?.SaveState();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
                UnRegisterEvents();
        }

        protected virtual void RegisterEvents()
        {
            controller.FormStateChanged += controller_FormStateChanged;
            controller.ItemUpdated += controller_ItemUpdated;
            controller.ItemSearchCompleted += controller_ItemSearchCompleted;
            controller.ShowMessage += controller_ShowMessage;
            controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
            controller.ItemUnAllocatable += controller_ItemUnAllocatable;
            controller.ItemCannotAllocateToGroup += controller_ItemUnAllocatable;
            controller.ItemIsDisassembled += controller_ItemUnAllocatable;
            controller.ItemUnAllocatableHighValueItem += controller_ItemUnAllocatable;
            controller.NonUniqueItemCannotIdentifyComposedItem += controller_ItemUnAllocatable;
            controller.OverrideRequested += controller_OverrideRequested;
            controller.PlaySound += controller_PlaySound;
        }

        protected virtual void UnRegisterEvents()
        {
            controller.FormStateChanged -= controller_FormStateChanged;
            controller.ItemUpdated -= controller_ItemUpdated;
            controller.ItemSearchCompleted -= controller_ItemSearchCompleted;
            controller.ShowMessage -= controller_ShowMessage;
            controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
            controller.ItemUnAllocatable -= controller_ItemUnAllocatable;
            controller.ItemCannotAllocateToGroup -= controller_ItemUnAllocatable;
            controller.ItemIsDisassembled -= controller_ItemUnAllocatable;
            controller.ItemUnAllocatableHighValueItem -= controller_ItemUnAllocatable;
            controller.NonUniqueItemCannotIdentifyComposedItem -= controller_ItemUnAllocatable;
            controller.OverrideRequested -= controller_OverrideRequested;
            controller.PlaySound -= controller_PlaySound;
        }

        /// <summary>
        /// A unique item is allocated as soon as it is found; a non-unique one waits for its
        /// quantity and the allocate button.
        /// </summary>
        void controller_ItemSearchCompleted(object sender, ItemSearchEventArgs e)
        {
            // Search completion can be raised off the UI thread, and it touches views.
            RunOnUiThread(() =>
            {
                foundItem = e.Item;
                if (foundItem.Unique)
                {
                    // A unique item always counts as one. The field is filled before
                    // AllocateFoundItem, which validates the text in it.
                    txtQuantity.Text = "1";
                    AllocateFoundItem();
                }
                UpdateState();
            });
        }

        void AllocateFoundItem()
        {
            if (foundItem == null)
                return;

            // The raw text is validated against the group. Any message blocks the allocation and
            // keeps foundItem, so the user can correct the quantity and press allocate again.
            var message = controller.ValidateAllocation(controller.Group, txtQuantity.Text);
            if (!string.IsNullOrEmpty(message))
            {
                DialogHelper.ShowWarning(this, Title, message);
                return;
            }

            taskFragment.Allocate(foundItem, txtQuantity.Text.ConvertToDouble(), controller.Group);
            // The item and both fields are cleared so the next scan starts fresh. btnAllocate is
            // only re-enabled or disabled by UpdateState.
            foundItem = null;
            serItem.Text = string.Empty;
            txtQuantity.Text = string.Empty;
        }

        protected void HandleAdvancedSearchResult(Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                // The advanced search returns the chosen item number under "Result", and it is
                // searched like a scan.
                serItem.Search(data.GetStringExtra("Result"), false);
            }
        }

        public void HandleRadioFragmentSelection(int key, int value, string text)
        {
            serItem.Search(text, false);
        }

        void UpdateState()
        {
            lblGroup.Text = controller.Group == null ? string.Empty : controller.Group.ItemNo + " " + controller.Group.Description;
            btnAllocate.Enabled = foundItem != null;
            adapter.UpdateItems(controller.DetailItems.Where(x => x == controller.Group).ToList());
        }

        void controller_FormStateChanged(object sender, EventArgs e) => RunOnUiThread(UpdateState);

        void controller_ItemUpdated(object sender, ItemUpdatedEventArgs e) => RunOnUiThread(UpdateState);

        void controller_ShowMessage(object sender, ShowMessageEventArgs e) => RunOnUiThread(() => DialogHelper.ShowMessage(this, Title, e));

        void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e) => StockItemSearchActivity.ShowSearch(this, 2, e);

        /// <summary>
        /// Five different refusal events share this handler, so each of them shows the same generic
        /// warning.
        /// </summary>
        void controller_ItemUnAllocatable(object sender, ItemSearchEventArgs e) =>
            RunOnUiThread(() => DialogHelper.ShowWarning(this, Title, Resources.GetString(Resource.String.ItemUnallocatable)));

        /// <summary>
        /// Yes repeats the same allocation with the override flag set, and No leaves it undone.
        /// </summary>
        void controller_OverrideRequested(object sender, OverrideEventArgs e) =>
            RunOnUiThread(() => DialogHelper.ShowYesNo(this, Title, Resources.GetString(Resource.String.Not_enough_stock_are_you_sure),
                () => controller.Allocate(e.Group, e.Item, e.Quantity, true), () => { }));

        void controller_PlaySound(object sender, PlaySoundEventArgs e) => SoundPlayer.PlaySound(this, e.SoundType);
    }
}
