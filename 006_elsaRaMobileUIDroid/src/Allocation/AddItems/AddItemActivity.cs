/*
 * Runs an Android screen for adding stock items to an allocation, either as plain items or as
 * accessories under a parent item. OnCreate takes the AddItemController from the task fragment
 * when the fragment already holds one; otherwise it builds a corporate or standard controller from
 * the intent extras and helper objects. The activity subscribes to the controller's events and
 * redraws control enablement and values from controller.State on every FormStateChanged. Before
 * adding or pausing, UpdateState copies the quantity and meter text back into that state. Barcode
 * scans, advanced searches and the country-level service-due screen come back through
 * OnActivityResult under distinct request codes, and the screen ends with Canceled, or with Ok
 * plus the added items as JSON.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.ServiceModule.ServiceDue;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;
using elsaRa.Mobile.UI.Droid.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using static elsaRa.Mobile.AppBusinessServices.Allocations.AddItem.AddItemController;
using static elsaRa.Mobile.AppBusinessServices.Allocations.AddItem.AddItemState;

namespace elsaRa.Mobile.UI.Droid.Allocation.AddItems
{
    /// <summary>
    /// With StateAlwaysHidden the soft keyboard is hidden when the window takes focus, so the user
    /// starts with the search and scan controls rather than typing.
    /// </summary>
    [Activity(Label = "@string/AddItem", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class AddItemActivity : ListActivityBase, QuestionDialogFragment.IQuestionDialogListener, RadioFragment.IRadioFragmentParent
    {
        #region Constants

        /// <summary>
        /// Intent extra keys. Callers set the sale, container, contract, POD and collection values
        /// read in OnCreate, OnResume and the add logic, while ItemAddedKey and NewItemKey are
        /// written into the result intent by FinishAfterItemAdded.
        /// </summary>
        public const string SaleKey = "SALE";
        public const string IsContainerKey = "ISCONTAINER";
        public const string ContainerKey = "CONTAINER";
        public const string AutoAddItemKey = "AUTOADDITEM";
        public const string ParentContainerKey = "PARENTCONTAINER";
        public const string ContNoKey = "CONTNOKEY";
        public const string PodNoKey = "PODNOKEY";
        public const string CollectionKey = "COLLECTIONKEY";
        public const string ItemAddedKey = "ITEMADDEDKEY";
        public const string NewItemKey = "NewItemKey";

        /// <summary>
        /// Request codes passed to StartActivityForResult; each must differ from the others so
        /// OnActivityResult can send the result to the right handler.
        /// </summary>
        private const int BarcodeRequestCode = 1;
        private const int AdvancedSearchRequestCode = 2;
        private const int AdvancedSearchRequestCodeParent = 3;
        private const int CountryLevelServiceDueWarning = 4;
        private const int BarcodeRequestCodeParent = 5;
        /// <summary>
        /// Key for the parent item radio list; it is matched in HandleRadioFragmentSelection, a
        /// separate channel from the request codes above.
        /// </summary>
        private const int ItemSelectId = 1;

        /// <summary>
        /// A value of -1 means no parent pick is pending; HandleRadioFragmentSelection sets it from
        /// the chosen index and puts it back to -1 once the pick is used.
        /// </summary>
        private int newParentItemNo = -1;
        /// <summary>
        /// Dialog id for the availability override question; HandleQuestionDialogYes acts only on
        /// this id.
        /// </summary>
        private const int OverrideDialogId = 1;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Shared with the task fragment, so a recreated activity reuses the same controller, state
        /// and added items list.
        /// </summary>
        AddItemController controller;
        AddItemTaskFragment taskFragment;
        private string podNo;
        private string contract;
        private bool collection;
        Spinner spiItemType;
        Button btnMinus;
        CheckBox chkAddAsAccessory;
        TextView lblItemType;
        EditText txtQuantity;
        Button btnPlus;
        Button btnAdd;
        Button btnSave;
        TextView lblItemDesc;
        TextView lblParentItem;
        ImageButton btnAvailableParentItems;
        EditText txtMeter;
        TextView lblMeter;
        MultiSearchItem serItem;
        MultiSearchItem parentSerItem;
        LinearLayout addItemActivityLayout;
        AddItemAdapter adapter;
        ServiceWarningManager serviceWarningManager;
        SupplierRecallWarningManager supplierRecallWarningManager;
        ComposedItemWarningManager composedItemWarningManager;

        /// <summary>
        /// Maps each controller message to its localized text. controller_ShowMessage reads this
        /// with the indexer, so every Message the controller raises needs an entry or the lookup
        /// throws KeyNotFoundException.
        /// </summary>
        Dictionary<AddItemController.Message, string> messageTexts = new Dictionary<AddItemController.Message, string>()
        {
            { Message.InsufficientStock, Strings.InsufficientStock },
            { Message.ItemAlreadyOnContract, Strings.ItemAlreadyOnContract },
            { Message.UniqueItemAlreadyOnContract, Strings.UniqueItemAlreadyOnContract },
            { Message.UniqueItemAlreadyAdded, Strings.UniqueItemAlreadyAdded },
            { Message.ParentDoesntExistOnContract, Strings.ParentDoesntExistOnContract }
        };

        #endregion Fields

        #region Event Handlers       

        /// <summary>
        /// Back first steps out of a loaded item or parent item by clearing the parent; only from
        /// the plain search state does it go through Cancel, which may ask for confirmation.
        /// </summary>
        public override void OnBackPressed()
        {
            if (controller.State.State == FormState.ItemLoaded || controller.State.State == FormState.ParentItemLoaded || !string.IsNullOrWhiteSpace(controller.State.ParentItemNo))
            {
                controller.ClearParentItem();
            }
            else
            {
                Cancel();
            }

            addItemActivityLayout.PostInvalidate();
        }

        /// <summary>
        /// The action bar Home button goes through Cancel so the same discard confirmation applies
        /// as for back.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Cancel();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// A Yes on the override dialog retries the add with true, unlike the false passed when a
        /// unique item is found directly.
        /// </summary>
        public void HandleQuestionDialogYes(int dialogId)
        {
            if (dialogId == OverrideDialogId)
            {
                this.taskFragment.AddItem(true);
            }
        }

        /// <summary>
        /// No leaves the item unadded and the form as it is.
        /// </summary>
        public void HandleQuestionDialogNo(int dialogId)
        {
        }

        /// <summary>
        /// Handles a pick from the available parent items list. A negative value is ignored;
        /// otherwise the index is turned into an item number, searched as a parent, shown in the
        /// parent search box, and the pending pick is reset.
        /// </summary>
        public void HandleRadioFragmentSelection(int key, int value, string Text)
        {
            if (key == ItemSelectId)
            {
                newParentItemNo = value;
                if (newParentItemNo >= 0)
                {
                    var itemNo = this.controller.GetParentItemNo(value);
                    this.controller.SearchForItem(itemNo, true, false);
                    this.parentSerItem.Text = itemNo;
                    this.newParentItemNo = -1;
                }
            }
        }

        #endregion Event Handlers

        #region Overrides

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.AddItemActivity);

            // Looks up the task fragment by its tag; whether it already carries a controller tells
            // a fresh start from a re-created activity.
            taskFragment = TaskFragment.GetFragment<AddItemTaskFragment>(FragmentManager, "AddItemTaskFragment");

            // On a fresh start the extras are read and a new controller is built. Contract, POD
            // number and collection are only read in this branch, so on a re-creation they keep
            // their defaults, the checks below change nothing and the controller keeps its
            // existing values.
            if (taskFragment.Controller == null)
            {
                var sale = Intent.GetBooleanExtra(SaleKey, false);
                var isContainer = Intent.GetBooleanExtra(IsContainerKey, false);
                string container = Intent.GetStringExtra(ContainerKey);
                string parentContainer = Intent.GetStringExtra(ParentContainerKey);

                contract = Intent.GetStringExtra(ContNoKey);
                podNo = Intent.GetStringExtra(PodNoKey);
                collection = Intent.GetBooleanExtra(CollectionKey, false);

                var contractHelper = new ContractHelperAllocations(this.Session, Session.MobileSystemOptions.GetFilterByModeAllocation(this.Session));
                var stockItemAvailabilityHelper = new StockItemAvailabilityHelper(this.Session);
                var orderHelper = new OrderHelper(this.Session);
                var serviceDueHelper = new ServiceDueHelper(this.Session);

                // A corporate session gets the corporate subclass, which raises extra recall,
                // disassembly and high-value events that are subscribed further down.
                this.controller = this.Session.IsCorporate ? new AddItemControllerCorporate(this.Session, sale, container, isContainer, parentContainer, contractHelper, stockItemAvailabilityHelper, orderHelper, serviceDueHelper) : new AddItemController(this.Session, sale, container, isContainer, parentContainer, contractHelper, stockItemAvailabilityHelper, orderHelper, serviceDueHelper);
                // The controller is initialized before it is stored in the fragment, so a later
                // re-creation finds it ready to use.
                this.controller.Initialize();

                this.taskFragment.Controller = this.controller;
            }
            else
            {
                this.controller = taskFragment.Controller;
            }

            if ((this.contract != null))
            {
                controller.State.ContNo = contract;
            }

            if ((this.podNo != null))
            {
                controller.State.PODNo = podNo;
            }

            if (this.collection)
            {
                controller.State.Collection = collection;
            }

            // Every subscription made here has to be undone in OnDestroy. The controller is reused
            // by the next activity instance, so a handler left attached would keep calling into a
            // destroyed activity.
            controller.FormStateChanged += controller_FormStateChanged;
            controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
            controller.ShowMessage += controller_ShowMessage;
            controller.ShowOverrideMessage += controller_ShowOverrideMessage;
            controller.UniqueItemFound += this.controller_UniqueItemFound;
            controller.ItemUnAllocatable += this.controller_ItemUnAllocatable;
            controller.PlaySound += this.controller_PlaySound;

            // The warning managers are created per activity and hold this activity for showing
            // their dialogs.
            serviceWarningManager = new ServiceWarningManager(this, Session);
            supplierRecallWarningManager = new SupplierRecallWarningManager(this);
            composedItemWarningManager = new ComposedItemWarningManager(this);

            var addItemControllerCorporate = this.controller as AddItemControllerCorporate;
            if (addItemControllerCorporate != null)
            {
                addItemControllerCorporate.SupplierRecallsFound += supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
                addItemControllerCorporate.ItemIsDisassembled += composedItemWarningManager.ShowItemIsDisassembledMessage;
                addItemControllerCorporate.ItemUnAllocatableHighValueItem += controller_ItemUnallocatableHighValueItems;
            }

            controller.BookIntoService += serviceWarningManager.Controller_BookIntoService;
            controller.ProcessServiceWarnings += serviceWarningManager.Controller_ProcessServiceWarnings;
            controller.ServiceDueWarning += serviceWarningManager.Controller_ProcessServiceDueWarnings;
            controller.CountryLevelServiceDueWarning += controller_ProcessCountryLevelServiceDueWarnings;
            controller.BookCountryLevelIntoService += serviceWarningManager.Controller_BookCountryLevelIntoService;

            // The adapter wraps the controller's added items list directly, so after each change
            // the code calls NotifyDataSetChanged to redraw the rows.
            adapter = new AddItemAdapter(this, controller.AddedItemsList);
            ListAdapter = adapter;
            // Enables the long-press context menu whose Cancel entry removes an added item.
            RegisterForContextMenu(ListView);
            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

            if (controller.State.Collection)
            {
                this.Title = this.Resources.GetString(Resource.String.Collection);
            }

            // SetupControls runs last because it reads controller.State and passes the controller
            // to the search items.
            this.SetupControls();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // When NFC is enabled, reader mode is registered for both the item and parent item
            // search boxes, and OnPause turns it off again.
            if (Session.MobileSystemOptions.EnableNfc)
            {
                NfcTools.EnableNfcAdapterReaderMode(this, serItem, null);
                NfcTools.EnableNfcAdapterReaderMode(this, parentSerItem, null);
            }

            // An auto-add item number adds that item and finishes at once. The extra is removed
            // first, so a later resume of the same intent cannot add the item a second time.
            var autoItemNo = Intent.GetStringExtra(AutoAddItemKey);
            if (autoItemNo != null)
            {
                this.Intent.RemoveExtra(AutoAddItemKey);
                this.controller.AutoAddItem(autoItemNo);
                this.FinishAfterItemAdded();
            }

            // Forces a full redraw from controller state, which also restores the controls after a
            // re-creation.
            this.controller.RaiseFormStateChanged();
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (Session.MobileSystemOptions.EnableNfc)
            {
                NfcTools.DisableNfcAdapterReaderMode(this);
            }
            // Saves the field text into controller state before the activity goes to the
            // background, so the values survive a re-creation.
            UpdateState();
            elsaRa.Mobile.UI.Droid.Support.SoundPlayer.Release();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
                controller.ShowOverrideMessage -= controller_ShowOverrideMessage;
                controller.ShowMessage -= controller_ShowMessage;
                controller.BookIntoService -= serviceWarningManager.Controller_BookIntoService;
                controller.ProcessServiceWarnings -= serviceWarningManager.Controller_ProcessServiceWarnings;
                controller.UniqueItemFound -= this.controller_UniqueItemFound;
                controller.ItemUnAllocatable -= this.controller_ItemUnAllocatable;
                controller.PlaySound -= this.controller_PlaySound;
                controller.ServiceDueWarning -= serviceWarningManager.Controller_ProcessServiceDueWarnings;
                controller.CountryLevelServiceDueWarning -= controller_ProcessCountryLevelServiceDueWarnings;
                controller.BookCountryLevelIntoService -= serviceWarningManager.Controller_BookCountryLevelIntoService;

                var addItemControllerCorporate = this.controller as AddItemControllerCorporate;
                if (addItemControllerCorporate != null)
                {
                    addItemControllerCorporate.SupplierRecallsFound -= supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
                    addItemControllerCorporate.ItemIsDisassembled -= composedItemWarningManager.ShowItemIsDisassembledMessage;
                    addItemControllerCorporate.ItemUnAllocatableHighValueItem -= controller_ItemUnallocatableHighValueItems;
                }
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Request codes tell apart which screen returned. Barcode results go to the search
            // item whose barcode button started the scan.
            if (requestCode == BarcodeRequestCode)
            {
                serItem.BtnBarcode.HandleBarcode(resultCode, data);
            }
            else if (requestCode == BarcodeRequestCodeParent)
            {
                parentSerItem.BtnBarcode.HandleBarcode(resultCode, data);
            }
            else if (requestCode == AdvancedSearchRequestCode)
            {
                // Advanced search results carry an item number that is fed into the main or parent
                // search box, depending on which request code started the search.
                HandleAdvancedSearchResult(resultCode, data, false);
            }
            else if (requestCode == AdvancedSearchRequestCodeParent)
            {
                HandleAdvancedSearchResult(resultCode, data, true);
            }
            else if (requestCode == CountryLevelServiceDueWarning)
            {
                // The country-level service-due screen returns the edited results and an action
                // for the controller.
                HandleCountryLevelServiceDueWarningResult(resultCode, data);
            }
        }

        #endregion Overrides

        #region Private Methods

        /// <summary>
        /// Finds and wires the controls. SetupAddAsAccessoryControls comes after all the lookups
        /// because it uses the parent search item, the checkbox, the list button and the parent
        /// label. In collection mode the item type spinner and its label are hidden.
        /// </summary>
        void SetupControls()
        {
            SetupSpinner();

            addItemActivityLayout = FindViewById<LinearLayout>(Resource.Id.addItemActivityLayout);

            serItem = FindViewById<MultiSearchItem>(Resource.Id.searchItem);
            serItem.Initialize(controller);
            // Marks this box as the main item search, as opposed to the parent search set up for
            // accessory mode.
            serItem.ParentItem = false;
            // Barcode scans from this box come back under BarcodeRequestCode and are routed to it
            // in OnActivityResult.
            serItem.BtnBarcode.SetupScanner(BarcodeRequestCode);

            chkAddAsAccessory = FindViewById<CheckBox>(Resource.Id.controlAddAsAccessory);

            btnAvailableParentItems = FindViewById<ImageButton>(Resource.Id.btnAvailableParentItems);

            parentSerItem = FindViewById<MultiSearchItem>(Resource.Id.parentSearchItem);
            // The parent search item is initialized here in all cases and again in
            // SetupAddAsAccessoryControls when accessories are enabled.
            parentSerItem.Initialize(controller);

            lblParentItem = FindViewById<TextView>(Resource.Id.parentItemLabel);

            btnMinus = FindViewById<Button>(Resource.Id.buttonDropDown);
            btnMinus.Click += this.btnMinus_Click;

            txtQuantity = FindViewById<EditText>(Resource.Id.txtQty);

            lblItemDesc = FindViewById<TextView>(Resource.Id.stockItemDescLabel);

            btnPlus = FindViewById<Button>(Resource.Id.buttonPlusUser);
            btnPlus.Click += this.btnPlus_Click;

            txtMeter = FindViewById<EditText>(Resource.Id.txtMeter);

            lblMeter = FindViewById<TextView>(Resource.Id.lblMeter);

            btnAdd = FindViewById<Button>(Resource.Id.btnAdd);
            btnAdd.Click += this.btnAdd_Click;

            btnSave = FindViewById<Button>(Resource.Id.btnSave);
            btnSave.Click += this.btnSave_Click;

            lblItemType = FindViewById<TextView>(Resource.Id.ItemTypeTextView);

            SetupAddAsAccessoryControls();

            if(controller.State.Collection)
            {
                spiItemType.Visibility = ViewStates.Gone;
                lblItemType.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The spinner positions are 0 for blank, 1 for sale and 2 for hire. The chosen position is
        /// stored as TypeSpinnerIndex and reapplied from state in controller_FormStateChanged.
        /// </summary>
        void SetupSpinner()
        {
            this.spiItemType = FindViewById<Spinner>(Resource.Id.itemTypeSpinner);
            string[] items = new string[] { String.Empty, Strings.Sale, Strings.Hire };
            var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, items);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spiItemType.Adapter = adapter;

            spiItemType.ItemSelected += spiItemType_ItemSelected;
        }

        void spiItemType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            controller.State.TypeSpinnerIndex = e.Position;
        }

        /// <summary>
        /// Save pushes the field values into state and ends with Ok. With an empty list the result
        /// still has ItemAddedKey set but carries no NewItemKey.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            UpdateState();
            FinishAfterItemAdded();
        }

        /// <summary>
        /// Reads the quantity as a number and adds one, so "2" becomes "3".
        /// </summary>
        private void btnPlus_Click(object sender, EventArgs e)
        {
            var value = txtQuantity.Text.ConvertToDouble();
            value++;
            txtQuantity.Text = value.ToString();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // In corporate mode with mandatory meter readings, a metered non-sale item whose
            // entered reading is not above the current one needs confirmation. With a current
            // reading of 500, entering 480 shows the lower-reading message with 480, while
            // entering 500 shows the same-reading message.
            if (this.Session.IsCorporate && this.Session.MobileSystemOptions.MandatoryMeterReadingAllocation && txtMeter.Text.ConvertToInt() <= controller.State.Meter.ConvertToInt() && controller.State.Metered && !this.Intent.GetBooleanExtra(SaleKey, false))
            {
                this.controller.State.NewMeter  = this.txtMeter.Text.ConvertToInt();
                string title = this.Resources.GetString(Resource.String.AreYouSure);
                string message = this.txtMeter.Text.ConvertToInt() < this.controller.State.Meter.ConvertToInt() ? string.Format(this.Resources.GetString(Resource.String.MeterReadingLowerThanCurrent), this.txtMeter.Text.ConvertToInt()) : this.Resources.GetString(Resource.String.MeterReadingSameAsCurrent);
 
                // Yes saves the state and adds the item with the entered reading; No puts NewMeter
                // back to the current meter. The early return keeps the add from running before
                // the user answers.
                DialogHelper.ShowYesNo(this, title, message,
                (x,y) => { UpdateState(); controller.AddItemToList(false, false, ""); adapter.NotifyDataSetChanged(); addItemActivityLayout.PostInvalidate();},
                (x,y) => { this.controller.State.NewMeter = this.controller.State.Meter; });
                return;
            }

            // When the reading is above the current one, it is stored as the new meter without
            // asking.
            if (this.Session.IsCorporate && this.Session.MobileSystemOptions.MandatoryMeterReadingAllocation && controller.State.Metered && !this.Intent.GetBooleanExtra(SaleKey, false))
            {
                this.controller.State.NewMeter = this.txtMeter.Text.ConvertToInt();
            }

            // State is saved before the add so the controller uses the current quantity and meter
            // text, then the list and layout are redrawn.
            UpdateState();
            controller.AddItemToList(false, false, "");
            adapter.NotifyDataSetChanged();
            addItemActivityLayout.PostInvalidate();
        }

        /// <summary>
        /// Lowers the quantity by one but never below 1: "3" becomes "2", and "1" stays "1".
        /// </summary>
        void btnMinus_Click(object sender, EventArgs e)
        {
            var value = txtQuantity.Text.ConvertToDouble();

            if (value > 1)
            {
                value--;
                txtQuantity.Text = value.ToString();
            }
        }

        /// <summary>
        /// Inflates the row context menu and turns on its Cancel entry.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            MenuInflater.Inflate(Resource.Menu.ListItemContextMenu, menu);
            var cancel = menu.FindItem(Resource.Id.Cancel);
            cancel.SetEnabled(true);
        }

        /// <summary>
        /// The long-pressed row's position comes from AdapterContextMenuInfo, and that added item
        /// is handed to the controller to cancel.
        /// </summary>
        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.Cancel)
            {
                AddedItem ai = adapter[((AdapterView.AdapterContextMenuInfo)item.MenuInfo).Position];
                controller.CancelAddedItem(ai);
                return true;
            }
            else
            {
                return base.OnContextItemSelected(item);
            }
        }

        /// <summary>
        /// A tap on a row opens the same context menu as a long press.
        /// </summary>
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);
            AddedItem ai = adapter[position];
            OpenContextMenu(v);
        }

        /// <summary>
        /// Checking the box moves input from the item search to the parent search and the parent
        /// list button and records the accessory mode in state. Unchecking clears the parent text.
        /// </summary>
        void chkAddAsAccessory_Click(object sender, EventArgs e)
        {
            var check = chkAddAsAccessory.Checked;
            serItem.Enabled = !check;
            parentSerItem.Enabled = check;
            btnAvailableParentItems.Enabled = check;
            controller.State.AddingAsAccessory = check;

            if (!check)
            {
                parentSerItem.Text = string.Empty;
            }
        }

        private void btnAvailableParentItems_Click(object sender, EventArgs e)
        {
            this.ShowAvailableParentItems();
        }

        private void HandleAdvancedSearchResult(Result resultCode, Intent data, bool parentItem)
        {
            if (resultCode == Result.Ok)
            {
                // The advanced search screen returns the chosen item number under the "Result"
                // extra.
                string itemNo = data.GetStringExtra("Result");
                if (parentItem)
                {
                    parentSerItem.Search(itemNo, true);
                }
                else
                {
                    serItem.Search(itemNo, true);
                }
            }
        }

        /// <summary>
        /// Copies field text into controller state. Quantity is read only for non-unique items. The
        /// meter is read only for unique items in corporate mode with mandatory meter readings and
        /// not on a sale.
        /// </summary>
        void UpdateState()
        {
            if (!controller.State.ItemUnique)
            {
                controller.State.Quantity = txtQuantity.Text.ConvertToDouble();
            }
            
            if (controller.State.ItemUnique && this.Session.MobileSystemOptions.MandatoryMeterReadingAllocation && this.Session.IsCorporate && !this.Intent.GetBooleanExtra(SaleKey, false))
            {
                controller.State.NewMeter = txtMeter.Text.ConvertToInt();
            }
        }

        /// <summary>
        /// Asks for confirmation only when items have already been added; with an empty list it
        /// cancels at once, and No on the prompt does nothing.
        /// </summary>
        void Cancel()
        {
            if (controller.AddedItemsList.Any())
            {
                DialogHelper.ShowAreYouSure(this, GetString(Resource.String.AreYouSureCancelItems), (x, y) =>
                {
                    SetResult(Result.Canceled);
                    this.Finish();
                }, (x, y) => { });
            }
            else
            {
                SetResult(Result.Canceled);
                this.Finish();
            }
        }

        /// <summary>
        /// Redraws the form from controller state on the UI thread, so the controller may raise
        /// this event from any thread. It rewrites the quantity and meter fields from state, so any
        /// text not yet saved by UpdateState is replaced.
        /// </summary>
        void controller_FormStateChanged(object sender, EventArgs e)
        {
            this.RunOnUiThread(() =>
            {
                // Accessory layout rules apply only when the option is on and the user is adding
                // as an accessory.
                if (Session.MobileSystemOptions.AddItemsAsAccessories && controller.State.AddingAsAccessory)
                {
                    this.StateUpdateAccessoryMode();
                }
                else
                {
                    StateUpdate();
                }

                var state = controller.State;

                spiItemType.SetSelection(state.TypeSpinnerIndex);

                // A null parent item number is shown as an empty box.
                this.parentSerItem.Text = controller.State.ParentItemNo ?? String.Empty;
                this.serItem.Text = state.ItemNo;
                this.txtQuantity.Text = state.Quantity.ToString();
                this.txtMeter.Text = state.NewMeter.ToString();

                this.lblItemDesc.SetTextAndVisibility(state.ItemDescription);
                adapter.NotifyDataSetChanged();
            });
        }

        /// <summary>
        /// The request code chosen here decides whether the search result fills the parent box or
        /// the main item box.
        /// </summary>
        void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            if (e.ParentItem)
            {
                StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCodeParent, e);
            }
            else
            {
                StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e);
            }
        }

        private void controller_ItemUnallocatableHighValueItems(object sender, ItemSearchEventArgs e)
        {
            string title = this.Resources.GetString(Resource.String.ItemUnallocatable);
            string message = this.Resources.GetString(Resource.String.ErrorItemUnallocatableHighValueItem);

            DialogHelper.ShowMessage(this, title, message);
        }

        /// <summary>
        /// Shows a yes/no fragment under OverrideDialogId, and the answer comes back through
        /// HandleQuestionDialogYes or HandleQuestionDialogNo.
        /// </summary>
        void controller_ShowOverrideMessage(object sender, EventArgs e)
        {
            string title = this.Resources.GetString(Resource.String.ItemUnallocatable);
            string message = this.Resources.GetString(Resource.String.ErrorItemHasAvailabilityBlockers);

            DialogHelper.ShowYesNoFragment(
                this,
                title,
                message,
                OverrideDialogId);
        }

        /// <summary>
        /// A unique item is added straight away, with false for the override, on the UI thread.
        /// </summary>
        void controller_UniqueItemFound(object sender, EventArgs e)
        {
            this.RunOnUiThread(() =>
            {
                this.taskFragment.AddItem(false);
            });
        }

        protected void controller_ItemUnAllocatable(object sender, ItemSearchEventArgs args)
        {
            this.RunOnUiThread(() =>
            {
                // The warning names the item number, its mobile item type and the app's product
                // type.
                DialogHelper.ShowWarning(this, string.Empty, string.Format(this.Resources.GetString(Resource.String.ErrorItemUnallocatableItemType), args.Item.ItemNo, args.Item.MobileItemType, Session.AppSettings.ProductType));
            });
        }

        protected void controller_PlaySound(object sender, PlaySoundEventArgs e)
        {
            SoundPlayer.PlaySound(this, e.SoundType);
        }

        /// <summary>
        /// Ends with Ok, always setting ItemAddedKey and putting the whole added list as JSON under
        /// NewItemKey when it has any entries.
        /// </summary>
        private void FinishAfterItemAdded()
        {
            Intent i = new Intent();
            i.PutExtra(ItemAddedKey, true);
            if (controller.AddedItemsList.Any())
            {
                string serItem = JsonConvert.SerializeObject(controller.AddedItemsList);
                i.PutExtra(NewItemKey, serItem);
            }

            SetResult(Result.Ok, i);
            this.Finish();
        }

        /// <summary>
        /// Shows the localized text for the controller message under the unallocatable title.
        /// </summary>
        void controller_ShowMessage(object sender, ShowMessageEnumEventArgs<Message> e)
        {
            this.RunOnUiThread(() =>
            {
                var text = messageTexts[e.Message];
                string title = Resources.GetString(Resource.String.ItemUnallocatable);
                DialogHelper.ShowMessage(this, title, text);
            });
        }

        /// <summary>
        /// Applies enablement for normal mode. Only FormState.Search counts as the search phase,
        /// and every other state is treated as an item being loaded.
        /// </summary>
        void StateUpdate()
        {
            var state = controller.State;

            bool enableItemType = false;
            // FormState.Search means no item is loaded. Item search and type choice are open, and
            // quantity and Add stay locked until an item is found.
            if (state.State == FormState.Search)
            {
                enableItemType = true;
            }

            spiItemType.Enabled = enableItemType;
            serItem.Enabled = (enableItemType && !state.AddingAsAccessory);
            // Quantity controls stay locked for unique items even once loaded.
            btnMinus.Enabled = (!enableItemType && !state.ItemUnique);
            txtQuantity.Enabled = (!enableItemType && !state.ItemUnique);
            btnPlus.Enabled = (!enableItemType && !state.ItemUnique);
            btnAdd.Enabled = !enableItemType;
            parentSerItem.Enabled = (enableItemType && state.AddingAsAccessory);
            btnAvailableParentItems.Enabled = (enableItemType && state.AddingAsAccessory);
            chkAddAsAccessory.Enabled = enableItemType;
            // The checkbox shows checked whenever the form is out of the search phase.
            this.chkAddAsAccessory.Checked = !enableItemType;

            // Out of the search phase, the meter row is shown only for unique corporate non-sale
            // items with mandatory readings; otherwise its visibility is left unchanged. In the
            // search phase it is always hidden.
            if (state.State != FormState.Search)
            {
                if (this.Session.IsCorporate && state.ItemUnique && this.Session.MobileSystemOptions.MandatoryMeterReadingAllocation && !this.Intent.GetBooleanExtra(SaleKey, false))
                {
                    this.lblMeter.Visibility = ViewStates.Visible;
                    this.txtMeter.Visibility = ViewStates.Visible;                    
                    this.txtMeter.Enabled = true;
                }
            }
            else
            {
                this.lblMeter.Visibility = ViewStates.Gone;
                this.txtMeter.Visibility = ViewStates.Gone;
            }            
        }

        /// <summary>
        /// In accessory mode, the parent search phase and a loaded parent both use the parent
        /// layout; a loaded child item falls back to the normal rules.
        /// </summary>
        void StateUpdateAccessoryMode()
        {
            var state = this.controller.State;

            if ((state.State == FormState.Search && state.AddingAsAccessory) || state.State == FormState.ParentItemLoaded)
            {
                this.StateUpdateParentItemLoaded(state);
            }
            else
            {
                this.StateUpdate();
            }
        }

        /// <summary>
        /// Locks everything except the main item search so the accessory can be searched under the
        /// chosen parent.
        /// </summary>
        private void StateUpdateParentItemLoaded(AddItemState state)
        {
            spiItemType.Enabled = false;
            serItem.Enabled = true;
            btnMinus.Enabled = false;
            txtQuantity.Enabled = false;
            btnPlus.Enabled = false;
            btnAdd.Enabled = false;
            parentSerItem.Enabled = false;
            btnAvailableParentItems.Enabled = false;
            // The checkbox stays usable only when ParentItemNo equals the empty string. A null
            // parent number is not equal, so the box is disabled and shown checked.
            this.chkAddAsAccessory.Enabled = state.ParentItemNo == string.Empty;
            this.chkAddAsAccessory.Checked = !this.chkAddAsAccessory.Enabled;
            this.btnAvailableParentItems.Enabled = false;
            this.txtMeter.Enabled = false;
        }

        void SetupAddAsAccessoryControls()
        {
            // Without the accessories option, the parent controls keep their layout defaults and
            // get no click handlers.
            if (!Session.MobileSystemOptions.AddItemsAsAccessories) return;

            parentSerItem.Initialize(controller);
            parentSerItem.ParentItem = true;
            // The parent search item uses its own barcode request code.
            parentSerItem.BtnBarcode.SetupScanner(BarcodeRequestCodeParent);

            parentSerItem.Visibility = ViewStates.Visible;
            parentSerItem.Enabled = false;
            serItem.Enabled = false;

            chkAddAsAccessory.Click += chkAddAsAccessory_Click;
            chkAddAsAccessory.Visibility = ViewStates.Visible;

            btnAvailableParentItems.SetBackgroundResource(Resource.Drawable.drawable_button_FAB);
            btnAvailableParentItems.SetImageResource(Resource.Drawable.List);
            btnAvailableParentItems.Click += this.btnAvailableParentItems_Click;
            btnAvailableParentItems.Visibility = ViewStates.Visible;

            lblParentItem.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Lists the controller's available parent items with index 0 preselected; the pick arrives
        /// in HandleRadioFragmentSelection under ItemSelectId.
        /// </summary>
        private void ShowAvailableParentItems()
        {
            FragmentTransaction transaction = DialogHelper.GetDialogTransaction(this, "Dialog");
            string title = this.Resources.GetString(Resource.String.AvailableParentItems);

            RadioFragment frag = RadioFragment.NewInstance(
                ItemSelectId,
                title,
                controller.GetAvailableParentItems(),
                0);

            frag.Show(transaction, "Dialog");
        }

        public void controller_ProcessCountryLevelServiceDueWarnings(object sender, AllocationItemServiceDueWarningEventArgs e)
        {
            // Opens the service-due screen only when there are results, passing the item, its
            // description, the JSON results and the source screen as an int.
            if (e.Results.Any())
            {
                Intent intent = new Intent(this, typeof(ServiceDueActivity));
                var resultsSerObject = JsonConvert.SerializeObject(e.Results);
                intent.PutExtra("ItemNoKey", e.ItemNo);
                intent.PutExtra("ItemDescKey", e.ItemDesc);
                intent.PutExtra("ServiceDueKey", resultsSerObject);
                intent.PutExtra("ScreenFromKey", (int)e.ScreenFrom);

                this.StartActivityForResult(intent, CountryLevelServiceDueWarning);
            }
        }

        /// <summary>
        /// On Ok with results, the returned list replaces the state's service-due items and the
        /// action read from "ReturnedAction" (default 0) is processed. A cancel or empty result
        /// goes through OnBackPressed, which clears a loaded item or cancels the screen.
        /// </summary>
        private void HandleCountryLevelServiceDueWarningResult(Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                var resultsString = data.GetStringExtra("ReturnedResultsKey");
                if (!string.IsNullOrWhiteSpace(resultsString))
                {
                    List<ServiceDueSearchResult> resultList = new List<ServiceDueSearchResult>();
                    resultList = JsonConvert.DeserializeObject<List<ServiceDueSearchResult>>(resultsString);
                    this.controller.State.ServiceDueItems = resultList;
                    var action = (ServiceDueEnums.ServiceDueResult)data.GetIntExtra("ReturnedAction", 0);
                    this.controller.ProcessServiceDueResults(action);
                }
                else
                {
                    OnBackPressed();
                }
            }
            else
            {
                OnBackPressed();
            }
        }
        #endregion Private Methods
    }
}
