/*
 * Removes an item from a contract and shares the screen code among removal screens, each of which
 * supplies its own controller. OnCreate builds the controller from the contract number in the
 * intent, subscribes to its events, wires the search, quantity, remove-accessories and remove
 * controls, and then asks it to refresh. User input is pushed into the controller, and its answers
 * come back as events. StateUpdated refills the form, a removal closes the screen, and too high a
 * quantity or an item missing from the contract shows a warning. Back, Up and a finished removal
 * all go through ReturnToAllocation, which subclasses may override.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.Allocations.Deallocation;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Allocation.Deallocation
{
    /// <summary>
    /// Takes an item off the contract passed under CONTNOKEY: the item is searched among the
    /// contract's items and the quantity entered is removed.
    /// </summary>
    abstract class DeAllocationActivityBase<TController> : ActivityBase where TController : AllocationItemRemovalControllerBase
    {
        public const string ContNoKey = "CONTNOKEY";
        public const string Cancelled = "Cancelled";
        /// <summary>
        /// Marks the contract item search opened by controller_ShowAdvancedSearchItem, so
        /// OnActivityResult can recognise its answer.
        /// </summary>
        const int AdvancedSearchRequestCode = 1;

        protected TController controller;
        protected SearchContractItem serItem;
        protected EditText txtQuantity;
        protected CheckBox chkRemoveAccess;
        protected Button btnRemove;
        protected TextView lblItemDesc;

        /// <summary>
        /// Called once in OnCreate, before this class subscribes, so handlers that an
        /// implementation adds itself are attached first.
        /// </summary>
        protected abstract TController CreateNewController(string contNo);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.remove_item);
            ActionBar?.SetDisplayHomeAsUpEnabled(true);

            // The controller must exist before SetupControls, because serItem.Initialize receives
            // it and the control handlers call into it.
            controller = CreateNewController(Intent.GetStringExtra(ContNoKey));
            controller.ItemRemoved += controller_ItemRemoved;
            controller.StateUpdated += controller_StateUpdated;
            controller.QtyHigherThanOnContMessage += controller_QtyHigherThanOnContMessage;
            controller.ItemNotFoundOnContract += controller_ItemNotFoundOnContract;
            controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;

            SetupControls();
            // Runs after SetupControls, because controller_StateUpdated writes to serItem and
            // lblItemDesc, which are only found there.
            controller.RefreshViewState();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Null when OnCreate stopped before building the controller.
            if (controller != null)
            {
                controller.ItemRemoved -= controller_ItemRemoved;
                controller.StateUpdated -= controller_StateUpdated;
                controller.QtyHigherThanOnContMessage -= controller_QtyHigherThanOnContMessage;
                controller.ItemNotFoundOnContract -= controller_ItemNotFoundOnContract;
                controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
            }
        }

        /// <summary>
        /// Virtual so a screen can lay out other controls. controller_StateUpdated checks
        /// txtQuantity for null, so a screen without the quantity field still works.
        /// </summary>
        protected virtual void SetupControls()
        {
            SetupSearchControls();

            txtQuantity = FindViewById<EditText>(Resource.Id.txtQuantity);
            // Each keystroke sends the parsed value to the controller.
            txtQuantity.TextChanged += (sender, e) => controller.UpdateQuantity(txtQuantity.Text.ConvertToDouble());
            chkRemoveAccess = FindViewById<CheckBox>(Resource.Id.chkRemoveAccess);
            chkRemoveAccess.CheckedChange += (sender, e) => controller.UpdateRemoveAccesories(e.IsChecked);
            btnRemove = FindViewById<Button>(Resource.Id.btnRemove);
            btnRemove.Click += (sender, e) => RemoveTheItem(false);
        }

        protected void SetupSearchControls()
        {
            serItem = FindViewById<SearchContractItem>(Resource.Id.serItem);
            serItem.Initialize(controller);
            lblItemDesc = FindViewById<TextView>(Resource.Id.lblItemDesc);
        }

        /// <summary>
        /// FinalItem is set before RemoveItem, so the controller reads it during that call.
        /// </summary>
        protected void RemoveTheItem(bool finalItem)
        {
            controller.FinalItem = finalItem;
            controller.RemoveItem();
        }

        protected virtual void controller_ItemRemoved(object sender, EventArgs e)
        {
            ReturnToAllocation();
        }

        protected virtual void controller_StateUpdated(object sender, RemovalStateUpdateEventArgs e)
        {
            UpdateSearchState(e);
            // Text is rewritten only when its parsed value differs from the controller's. Setting
            // Text raises TextChanged and calls UpdateQuantity again, so a typed "2.0" with
            // Quantity 2 stays as typed.
            if (txtQuantity != null && txtQuantity.Text.ConvertToDouble() != e.Quantity)
            {
                // With no item loaded the field is cleared instead of showing the quantity.
                txtQuantity.Text = e.ItemLoaded ? e.Quantity.ToString() : string.Empty;
            }
        }

        protected void UpdateSearchState(RemovalStateUpdateEventArgs e)
        {
            serItem.Text = e.ItemNo ?? string.Empty;
            lblItemDesc.Text = e.ItemDescription ?? string.Empty;
        }

        protected virtual void ReturnToAllocation()
        {
            Finish();
        }

        public override void OnBackPressed()
        {
            // Back goes through ReturnToAllocation rather than the default, so a subclass override
            // also covers Back.
            ReturnToAllocation();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The Up arrow enabled in OnCreate.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                ReturnToAllocation();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == AdvancedSearchRequestCode && resultCode == Result.Ok)
            {
                // Puts the chosen contract item into the search control as a search.
                serItem.Search(data.GetStringExtra("Result"), false);
            }
        }

        void controller_QtyHigherThanOnContMessage(object sender, QuantityToHighEventArgs e)
        {
            DialogHelper.ShowWarning(this, Title, Resources.GetString(Resource.String.RemovalItemsMustBeLessThan));
        }

        void controller_ItemNotFoundOnContract(object sender, EventArgs e)
        {
            DialogHelper.ShowWarning(this, Title, Resources.GetString(Resource.String.ItemNotOnContract));
        }

        void controller_ShowAdvancedSearchItem(object sender, ShowContItemAdvancedSearchEventArgs e)
        {
            ContractItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e);
        }
    }

    [Activity(Label = "@string/DeAllocateItem", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class DeAllocateItemActivity : DeAllocationActivityBase<DeAllocateItemController>
    {
        protected override DeAllocateItemController CreateNewController(string contNo)
        {
            // Adds its sub-group warning before the base class subscribes its own handlers.
            var newController = new DeAllocateItemController(Session, contNo);
            newController.ItemHasNoSubGroup += (sender, e) =>
                DialogHelper.ShowWarning(this, Title, Resources.GetString(Resource.String.ItemHasNoSubGroup));
            return newController;
        }
    }
}
