/*
 * Runs an Android screen where the user finds stock items by typing, scanning a barcode, reading
 * NFC or running an advanced search, sets a quantity, and builds up a list of added items that is
 * returned to the calling activity as JSON. A SequenceGroupAddItemController holds the form state
 * and the added items. It is kept in a retained task fragment, so it outlives activity recreation,
 * while the views and event subscriptions are rebuilt on each OnCreate. The controller raises
 * events that the activity turns into dialogs, sounds, child activities and view updates, and
 * controller_FormStateChanged copies the state back into the views and decides which controls are
 * enabled. When the accessory option is on, a second search field lets the user pick a parent item
 * before the item search is enabled.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Allocation.AddItems;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;

using elsaRa.Mobile.UI.Droid.Utilities;
using Newtonsoft.Json;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.CommonData.Constants;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.ServiceModule.ServiceDue;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView;
using static elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView.SequenceGroupAddedItemsListFragment;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits
{
    [Activity(Label = "@string/AddItem", WindowSoftInputMode = SoftInput.AdjustResize)]
    internal class SequenceGroupAddItemActivity : ListActivityBase, QuestionDialogFragment.IQuestionDialogListener, Support.RadioFragment.IRadioFragmentParent
    {
        /// <summary>
        /// The first eight keys are read from the launching Intent; ItemAddedKey and NewItemKey are
        /// written into the result Intent by FinishAfterItemAdded.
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
        /// Request codes for child activities; OnActivityResult uses them to send each result to
        /// the search field that started it.
        /// </summary>
        private const int BarcodeRequestCode = 1;
        private const int AdvancedSearchRequestCode = 2;
        private const int AdvancedSearchRequestCodeParent = 3;
        /// <summary>
        /// Passed when ServiceDueActivity is started for the country-level service due warnings.
        /// </summary>
        private const int CountryLevelServiceDueWarning = 4;
        private const int BarcodeRequestCodeParent = 5;
        /// <summary>
        /// Key of the parent item radio list; HandleRadioFragmentSelection acts only on this key.
        /// </summary>
        private const int ItemSelectId = 1;
        /// <summary>
        /// Holds the chosen parent index only while HandleRadioFragmentSelection runs, and is reset
        /// to -1 afterwards.
        /// </summary>
        private int newParentItemNo = -1;
        /// <summary>
        /// Id of the override yes/no dialog, checked again in HandleQuestionDialogYes.
        /// </summary>
        private const int OverrideDialogId = 1;

        /// <summary>
        /// The same instance lives in taskFragment.Controller, so after recreation OnCreate reuses
        /// it and its State and AddedItemsList rather than building a new one.
        /// </summary>
        private SequenceGroupAddItemController controller;
        private SequenceGroupAddItemTaskFragment taskFragment;

        /// <summary>
        /// Set only when a new controller is built from the Intent; on a recreated activity they
        /// stay null and the retained state keeps its values.
        /// </summary>
        private string podNo;
        private string contract;
        private bool collection;
        private Spinner spiItemType;
        private Button btnMinus;
        private CheckBox chkAddAsAccessory;
        private TextView lblItemType;
        private EditText txtQuantity;
        private Button btnPlus;
        private Button btnAdd;
        private Button btnSave;
        private TextView lblItemDesc;
        private TextView lblParentItem;
        private ImageButton btnAvailableParentItems;
        private EditText txtMeter;
        private TextView lblMeter;
        /// <summary>
        /// Main item search field and parent item search field, each with its own barcode request
        /// code.
        /// </summary>
        MultiSearchItem serItem;
        MultiSearchItem parentSerItem;

        private LinearLayout addItemActivityLayout;

        private SequenceGroupAddItemAdapter adapter;

        /// <summary>
        /// Every Message value the controller raises through ShowMessage needs an entry here,
        /// because controller_ShowMessage uses the indexer, which throws KeyNotFoundException for a
        /// missing key.
        /// </summary>
        private Dictionary<SequenceGroupAddItemController.Message, string> messageTexts = new Dictionary<SequenceGroupAddItemController.Message, string> {
            { SequenceGroupAddItemController.Message.InsufficientStock, Strings.InsufficientStock },
            { SequenceGroupAddItemController.Message.ItemAlreadyOnContract, Strings.ItemAlreadyOnContract },
            { SequenceGroupAddItemController.Message.UniqueItemAlreadyOnContract, Strings.UniqueItemAlreadyOnContract },
            { SequenceGroupAddItemController.Message.UniqueItemAlreadyAdded, Strings.UniqueItemAlreadyAdded },
            { SequenceGroupAddItemController.Message.ParentDoesntExistOnContract, Strings.ParentDoesntExistOnContract },
            { SequenceGroupAddItemController.Message.QuantityExceedsMaximum, Strings.QuantityExceedsMaximum }
        };

        /// <summary>
        /// Built anew for each activity instance and handles four of the controller's service
        /// events; country-level service due warnings are handled here instead.
        /// </summary>
        private Utilities.ServiceWarningManager serviceWarningManager;

        public override void OnBackPressed()
        {
            // While a parent item is in play, back clears it and stays on the screen; only with no
            // parent does back go to Cancel, which may ask for confirmation.
            if (controller.State.State == AddItemState.FormState.HaveParentContainer ||
                controller.State.State == AddItemState.FormState.ParentItemLoaded || !string.IsNullOrWhiteSpace(controller.State.ParentItemNo))
                controller.ClearParentItem();
            else
                Cancel();

            addItemActivityLayout.PostInvalidate();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The up button goes straight to Cancel, even when a parent item is loaded.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Cancel();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public void HandleQuestionDialogYes(int dialogId)
        {
            // Only the override dialog is handled; Yes asks the task fragment to add the item with
            // true, whereas the unique-item path passes false.
            if (dialogId == OverrideDialogId)
                taskFragment.AddItem(true);
        }

        /// <summary>
        /// Saying No leaves the form as it is and adds nothing.
        /// </summary>
        public void HandleQuestionDialogNo(int dialogId)
        {
        }

        public void HandleRadioFragmentSelection(int key, int value, string Text)
        {
            if (key == ItemSelectId)
            {
                // value is the index chosen in the list from GetAvailableParentItems; a negative
                // index is ignored.
                newParentItemNo = value;
                if (newParentItemNo >= 0)
                {
                    // The controller turns the index into a parent item number and searches for
                    // it, and the number is also shown in the parent field.
                    string parentItemNo = controller.GetParentItemNo(value);
                    controller.SearchForItem(parentItemNo, true, false);
                    parentSerItem.Text = parentItemNo;
                    newParentItemNo = -1;
                }
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ActivitySequenceGroupAddItem);

            // The fragment is found by this tag or created, so a recreated activity gets the same
            // fragment and so the same controller.
            taskFragment = TaskFragment.GetFragment<SequenceGroupAddItemTaskFragment>(FragmentManager, "AddItemTaskFragment");
            // A null controller means first creation, so the state is built from the Intent
            // extras; otherwise the retained controller is reused as it stands.
            if (taskFragment.Controller == null)
            {
                bool sale = Intent.GetBooleanExtra(SaleKey, false);
                bool isContainer = Intent.GetBooleanExtra(IsContainerKey, false);
                string container = Intent.GetStringExtra(ContainerKey);
                string parentContainer = Intent.GetStringExtra(ParentContainerKey);                
                contract = Intent.GetStringExtra(ContNoKey);
                podNo = Intent.GetStringExtra(PodNoKey);
                collection = Intent.GetBooleanExtra(CollectionKey, false);

                ContractHelperAllocations contractHelperAllocs = new ContractHelperAllocations(Session, Session.MobileSystemOptions.GetFilterByModeAllocation(Session));
                StockItemAvailabilityHelper stockItemAvailabilityHelper = new StockItemAvailabilityHelper(Session);
                OrderHelper orderHelper = new OrderHelper(Session);
                ServiceDueHelper serviceDueHelper = new ServiceDueHelper(Session);

                // Initialize runs before the controller is stored in the fragment, so a recreated
                // activity always gets an initialized controller.
                controller = new SequenceGroupAddItemController(Session, sale, container, isContainer, parentContainer, contractHelperAllocs, stockItemAvailabilityHelper, orderHelper, serviceDueHelper);
                controller.Initialize();
                taskFragment.Controller = controller;
                controller.State.Collection = collection;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // Null here also on recreation, since the field is read from the Intent only in the
            // branch above.
            if (contract != null)
            {
                controller.State.ContNo = contract;
            }

            if (podNo != null)
            {
                controller.State.PODNo = podNo;
            }

            // Collection is written to the state only when it was read from the Intent, so a
            // retained controller keeps its value.

            controller.FormStateChanged += controller_FormStateChanged;
            // Each handler added here is removed in OnDestroy, because the controller outlives
            // this activity instance and would otherwise keep calling a destroyed activity.
            controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
            controller.ShowMessage += controller_ShowMessage;
            controller.ShowOverrideMessage += controller_ShowOverrideMessage;
            controller.UniqueItemFound += controller_UniqueItemFound;
            controller.ItemUnAllocatable += controller_ItemUnAllocatable;
            controller.PlaySound += controller_PlaySound;

            serviceWarningManager = new ServiceWarningManager(this, Session);
            controller.BookIntoService += serviceWarningManager.Controller_BookIntoService;
            controller.ProcessServiceWarnings += serviceWarningManager.Controller_ProcessServiceWarnings;
            controller.ServiceDueWarning += serviceWarningManager.Controller_ProcessServiceDueWarnings;
            controller.CountryLevelServiceDueWarning += controller_ProcessCountryLevelServiceDueWarnings;
            controller.BookCountryLevelIntoService += serviceWarningManager.Controller_BookCountryLevelIntoService;

            // The adapter wraps the controller's own list, so a NotifyDataSetChanged call is
            // enough to show changes the controller makes.
            adapter = new SequenceGroupAddItemAdapter(this, controller.AddedItemsList);
            ListAdapter = adapter;

            // The context menu is on the list, so OnContextItemSelected gets an
            // AdapterContextMenuInfo with the row position.
            RegisterForContextMenu(ListView);
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            if (controller.State.Collection)
                Title = Resources.GetString(Resource.String.CBIF);

            SetupControls();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (Session.MobileSystemOptions.EnableNfc)
            {
                // Both search fields are registered, so an NFC read can fill whichever field the
                // user is using.
                NfcTools.EnableNfcAdapterReaderMode(this, serItem, null);
                NfcTools.EnableNfcAdapterReaderMode(this, parentSerItem, null);
            }
            // if we're launching auto add an item do that.
            var autoAddItem = Intent.GetStringExtra(AutoAddItemKey);
            // The extra is removed before the add, so a later resume with the same Intent does not
            // add the item again; the activity then ends with an Ok result.
            if (autoAddItem != null)
            {
                Intent.RemoveExtra(AutoAddItemKey);
                controller.AutoAddItem(autoAddItem);
                FinishAfterItemAdded();
            }
            // Pushes the current state into the views, which matters after recreation when the
            // views are new but the state is retained.
            controller.RaiseFormStateChanged();
        }

        protected override void OnPause()
        {
            base.OnPause();

            if (Session.MobileSystemOptions.EnableNfc)
                NfcTools.DisableNfcAdapterReaderMode(this);
            // Copies the typed quantity into the state before the activity may be destroyed, so
            // the retained controller keeps it.
            UpdateState();
            // SoundPlayer is released on every pause; controller_PlaySound passes this activity to
            // it on each sound.
            SoundPlayer.Release();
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
                controller.UniqueItemFound -= controller_UniqueItemFound;
                controller.ItemUnAllocatable -= controller_ItemUnAllocatable;
                controller.PlaySound -= controller_PlaySound;
                controller.ServiceDueWarning -= serviceWarningManager.Controller_ProcessServiceDueWarnings;
                controller.CountryLevelServiceDueWarning -= controller_ProcessCountryLevelServiceDueWarnings;
                controller.BookCountryLevelIntoService -= serviceWarningManager.Controller_BookCountryLevelIntoService;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Each search field sets up its scanner with its own request code, so a barcode
            // result is handled by the field that asked for it.
            if (requestCode == BarcodeRequestCode)
                serItem.BtnBarcode.HandleBarcode(resultCode, data);
            else if (requestCode == BarcodeRequestCodeParent)
                parentSerItem.BtnBarcode.HandleBarcode(resultCode, data);
            else
                if (requestCode == AdvancedSearchRequestCode)
                HandleAdvancedSearchResult(resultCode, data, false);
            else
                    if (requestCode == AdvancedSearchRequestCodeParent)
                HandleAdvancedSearchResult(resultCode, data, true);
        }

        private void SetupControls()
        {
            // The spinner is set up first because the collection check at the end hides it.
            SetupSpinner();

            addItemActivityLayout = FindViewById<LinearLayout>(Resource.Id.SeqGrpAddItemLayout);
            serItem = FindViewById<MultiSearchItem>(Resource.Id.SeqGrpAddSerItem);
            serItem.InitializeSequenceGroupAddItemController(controller);
            serItem.ParentItem = false;
            // The main field scans with BarcodeRequestCode; the parent field gets its own code in
            // SetupAddAsAccessoryControls.
            serItem.BtnBarcode.SetupScanner(BarcodeRequestCode);

            chkAddAsAccessory = FindViewById<CheckBox>(Resource.Id.SeqGrpAddItemAccessoryCheckBox);
            btnAvailableParentItems = FindViewById<ImageButton>(Resource.Id.FromListButton);
            parentSerItem = FindViewById<MultiSearchItem>(Resource.Id.SeqGrpAddSerParentItem);
            parentSerItem.InitializeSequenceGroupAddItemController(controller);
            lblParentItem = FindViewById<TextView>(Resource.Id.SeqGrpAddParentItemLabel);

            btnMinus = FindViewById<Button>(Resource.Id.SeqGrpAddItemBtnMinus);
            btnMinus.Click += btnMinus_Click;

            txtQuantity = FindViewById<EditText>(Resource.Id.SeqGrpAddItemTxtQty);
            lblItemDesc = FindViewById<TextView>(Resource.Id.SeqGrpAddItemLblDescription);

            btnPlus = FindViewById<Button>(Resource.Id.SeqGrpAddItemBtnPlus);
            btnPlus.Click += btnPlus_Click;

            txtMeter = FindViewById<EditText>(Resource.Id.SeqGrpAddItemTxtMeter);
            lblMeter = FindViewById<TextView>(Resource.Id.SeqGrpAddItemMeter);

            btnAdd = FindViewById<Button>(Resource.Id.SeqGrpAddItemBtnAdd);
            btnAdd.Click += btnAdd_Click;
            btnSave = FindViewById<Button>(Resource.Id.SeqGrpAddItemBtnSave);
            btnSave.Click += btnSave_Click;

            lblItemType = FindViewById<TextView>(Resource.Id.SeqGrpAddItemLblItemType);

            // Runs after both search fields exist, since it disables them and wires the accessory
            // controls to them.
            SetupAddAsAccessoryControls();

            // In collection mode the sale/item type choice is hidden; OnCreate also swaps the
            // title.
            if (controller.State.Collection)
            {
                spiItemType.Visibility = ViewStates.Gone;
                lblItemType.Visibility = ViewStates.Gone;
            }
        }

        private void SetupSpinner()
        {
            spiItemType = FindViewById<Spinner>(Resource.Id.SeqGrpSpiItemType);

            // The adapter holds a single option, so a user selection always yields position 0.
            string[] spinnerOptions = { Strings.Sale };
            ArrayAdapter<string> spinnerAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, spinnerOptions);
            spinnerAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spiItemType.Adapter = spinnerAdapter;
            spiItemType.ItemSelected += spiItemType_ItemSelected;
        }

        private void spiItemType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Stored in the state so controller_FormStateChanged can restore the selection on the
            // recreated spinner.
            controller.State.TypeSpinnerIndex = e.Position;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Save stores the quantity and returns the items already in AddedItemsList; this
            // handler does not add the form's current item to the list.
            UpdateState();
            FinishAfterItemAdded();
        }

        private void btnPlus_Click(object sender, EventArgs e)
        {
            // Adds one to the typed value, for example 3 becomes 4 and 2.5 becomes 3.5.
            double quantity = txtQuantity.Text.ConvertToDouble();
            quantity++;
            txtQuantity.Text = quantity.ToString();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The quantity must be in the state before AddItemToList reads it.
            UpdateState();
            controller.AddItemToList(false, false,"");
            // The adapter shares the controller's list, so the new row appears after this notify.
            adapter.NotifyDataSetChanged();
            addItemActivityLayout.PostInvalidate();
        }

        private void btnMinus_Click(object sender, EventArgs e)
        {
            double quantity = txtQuantity.Text.ConvertToDouble();
            // Only lowers values above 1, so 2 becomes 1 and a further press leaves 1; UpdateState
            // also replaces 0 or below with 1.
            if (quantity > 1)
            {
                quantity--;
                txtQuantity.Text = quantity.ToString();
            }
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            MenuInflater.Inflate(Resource.Menu.AddItemContext, menu);

            // Cancel is the only action handled, in OnContextItemSelected.
            menu.FindItem(Resource.Id.CancelItem).SetEnabled(true);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.CancelItem)
            {
                if (adapter != null && controller != null)
                {
                    // The position from the menu info indexes the adapter, which wraps
                    // AddedItemsList, so the row removed is the one pressed.
                    var row = adapter[((AdapterView.AdapterContextMenuInfo)item.MenuInfo).Position];
                    controller.CancelAddedItem(row);
                }
                return true;
            }

            return base.OnContextItemSelected(item);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            var row = adapter[position];
            // A plain tap opens the same context menu as a long press.
            OpenContextMenu(v);
        }

        private void chkAddAsAccessory_Click(object sender, EventArgs e)
        {
            // Ticking the box moves input from the item field to the parent field and list button;
            // unticking does the reverse and clears the parent text.
            bool accessoryMode = chkAddAsAccessory.Checked;
            serItem.Enabled = !accessoryMode;
            parentSerItem.Enabled = accessoryMode;
            btnAvailableParentItems.Enabled = accessoryMode;

            controller.State.AddingAsAccessory = accessoryMode;
            if (!accessoryMode)
                parentSerItem.Text = string.Empty;
        }

        private void btnAvailableParentItems_Click(object sender, EventArgs e)
        {
            ShowAvailableParentItems();
        }

        private void HandleAdvancedSearchResult(Result resultCode, Intent data, bool parentItem)
        {
            // Cancelled searches change nothing; on Ok the chosen item number runs through the
            // normal search of the field that asked for it.
            if (resultCode == Result.Ok)
            {
                string selectedItem = data.GetStringExtra("Result");
                if (parentItem)
                    parentSerItem.Search(selectedItem, true);
                else
                    serItem.Search(selectedItem, true);
            }
        }

        private void UpdateState()
        {
            var state = controller.State;

            // Unique items skip this step, so their quantity is left to the controller.
            if (!state.ItemUnique)
            {
                double quantity = txtQuantity.Text.ConvertToDouble();
                // A value of 0 or below becomes 1 and is written back, for example -2 shows 1 and
                // the state gets 1.
                if (quantity <= 0)
                {
                    quantity = 1;
                    txtQuantity.Text = quantity.ToString();
                }
                state.Quantity = quantity;
            }
        }

        private void Cancel()
        {
            // With items already added, the user must confirm, because the Canceled result drops
            // them; No leaves the screen open.
            if (controller.AddedItemsList.Any())
            {
                DialogHelper.ShowAreYouSure(this, GetString(Resource.String.HaveAddedItemsCancel),
                    (x, y) =>
                    {
                        SetResult(Result.Canceled);
                        Finish();
                    },
                    (x, y) =>
                    {
                    });
            }
            else
            {
                SetResult(Result.Canceled);
                Finish();
            }
        }

        #region Callbacks for the controllers
        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Views are only touched on the UI thread, so the whole refresh is posted there.
            RunOnUiThread(() =>
            {
                // The accessory layout is used only when the option is on and the user is adding
                // an accessory; otherwise the plain enable rules apply.
                if (Session.MobileSystemOptions.AddItemsAsAccessories && controller.State.AddingAsAccessory)
                {
                    StateUpdateAccessoryMode();
                }
                else
                {
                    StateUpdate();
                }

                var state = controller.State;

                // Control enabling is set first, then the state values are copied into the views.
                spiItemType.SetSelection(state.TypeSpinnerIndex);
                parentSerItem.Text = controller.State.ParentItemNo ?? string.Empty;
                serItem.Text = state.ItemNo;
                txtQuantity.Text = state.Quantity.ToString();                
                lblItemDesc.SetTextAndVisibility(state.ItemDescription);
                adapter.NotifyDataSetChanged();
            });
        }

        private void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            // The request code tells OnActivityResult which field gets the search result.
            if (e.ParentItem)
                StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCodeParent, e);
            else
                StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e);
        }

        private void controller_ItemUnallocatableHighValueItems(object sender, ItemSearchEventArgs e)
        {
            var title = Resources.GetString(Resource.String.AddItem);
            var message = Resources.GetString(Resource.String.NotRentalItem);
            DialogHelper.ShowMessage(this, title, message);
        }

        private void controller_ShowOverrideMessage(object sender, EventArgs e)
        {
            var title = Resources.GetString(Resource.String.AddItem);
            var message = Resources.GetString(Resource.String.OverrideMessage);
            // The user's answer comes back through HandleQuestionDialogYes or
            // HandleQuestionDialogNo with OverrideDialogId.
            DialogHelper.ShowYesNoFragment(this, title, message, OverrideDialogId);
        }

        private void controller_UniqueItemFound(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                //Autoadd now. State changes mess with this
                taskFragment.AddItem(false);
            });
        }


        protected void controller_ItemUnAllocatable(object sender, ItemSearchEventArgs args)
        {
            RunOnUiThread(() =>
            {
                // The warning text is filled with the item number, its mobile item type and the
                // app's product type.
                DialogHelper.ShowWarning(this, string.Empty, string.Format(Resources.GetString(Resource.String.ItemNotTransferred), args.Item.ItemNo, args.Item.MobileItemType, Session.AppSettings.ProductType));
            });
        }

        protected void controller_PlaySound(object sender, PlaySoundEventArgs e)
        {
            SoundPlayer.PlaySound(this, e.SoundType);
        }
        #endregion

        #region Helper Methods
        private void FinishAfterItemAdded()
        {
            //mark result as item add for scan in
            Intent data = new Intent();
            // ItemAddedKey is always set; NewItemKey only when the list has items, so with nothing
            // added the caller gets just ItemAddedKey.
            data.PutExtra(ItemAddedKey, true);
            //check if there are newly created item
            if (controller.AddedItemsList.Any())
            {
                // The whole added list is serialized to JSON with Newtonsoft.Json for the caller
                // to read back.
                var itemsSerialized = JsonConvert.SerializeObject(controller.AddedItemsList);
                data.PutExtra(NewItemKey, itemsSerialized);
            }
            SetResult(Result.Ok, data);
            Finish();
        }

        private void controller_ShowMessage(object sender, ShowMessageEnumEventArgs<SequenceGroupAddItemController.Message> e)
        {
            RunOnUiThread(() =>
            {
                // Looks up the localized text; the dialog always uses the AddItem title.
                var message = messageTexts[e.Message];
                var title = Resources.GetString(Resource.String.AddItem);
                DialogHelper.ShowMessage(this, title, message);
            });
        }

        private void StateUpdate()
        {
            var state = controller.State;

            bool isStateInitial = false;

            // Only the Search state counts as initial; any other state means an item is loaded.
            if (state.State == AddItemState.FormState.Search)
            {
                isStateInitial = true;
            }

            spiItemType.Enabled = isStateInitial;
            serItem.Enabled = isStateInitial && !state.AddingAsAccessory;

            // With an item loaded, quantity can be edited only when it is not unique; for example
            // a unique item leaves minus, quantity and plus disabled but Add enabled.
            btnMinus.Enabled = !isStateInitial && !state.ItemUnique;
            txtQuantity.Enabled = !isStateInitial && !state.ItemUnique;
            btnPlus.Enabled = !isStateInitial && !state.ItemUnique;
            btnAdd.Enabled = !isStateInitial;

            parentSerItem.Enabled = isStateInitial && state.AddingAsAccessory;
            btnAvailableParentItems.Enabled = isStateInitial && state.AddingAsAccessory;

            chkAddAsAccessory.Enabled = isStateInitial; 
            // The handler is attached to Click, so these programmatic Checked changes do not run
            // chkAddAsAccessory_Click.
            chkAddAsAccessory.Checked = !isStateInitial;

            //Mandatory meter reading, only for corporate contracts. 
            if (state.State != AddItemState.FormState.Search)
            {
                // Outside Search the meter views are only ever shown here, never hidden; they are
                // hidden once the form returns to Search.
                if (Session.IsCorporate && state.ItemUnique && Session.MobileSystemOptions.MandatoryMeterReadingAllocation && !Intent.GetBooleanExtra(SaleKey, false))
                {
                    lblMeter.Visibility = ViewStates.Visible;
                    txtMeter.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                lblMeter.Visibility = ViewStates.Gone;
                txtMeter.Visibility = ViewStates.Gone;
            }
        }

        private void StateUpdateAccessoryMode()
        {
            var state = controller.State;

            // && binds before ||, and this runs only while AddingAsAccessory is true, so the test
            // passes in the Search state or when a parent item is loaded; any other state uses
            // StateUpdate.
            if (state.State == AddItemState.FormState.Search && state.AddingAsAccessory || state.State == AddItemState.FormState.ParentItemLoaded)
            {
                StateUpdateParentItemLoaded(state);
            }
            else
            {
                StateUpdate();
            }
        }

        /// <summary>
        /// Only the main item field is left enabled, so the next scan or search finds the accessory
        /// for the loaded parent.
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
            // Enabled only when ParentItemNo is exactly empty; "P1" or null leaves the box
            // disabled and ticked.
            chkAddAsAccessory.Enabled = state.ParentItemNo == string.Empty;
            chkAddAsAccessory.Checked = !(chkAddAsAccessory.Enabled);

            btnAvailableParentItems.Enabled = false;

            txtMeter.Enabled = false;
        }

        private void SetupAddAsAccessoryControls()
        {
            // With the option off, the parent controls stay as the layout defines them and the
            // main field keeps its state.
            if (Session.MobileSystemOptions.AddItemsAsAccessories == false) return;

            parentSerItem.InitializeSequenceGroupAddItemController(controller);
            parentSerItem.ParentItem = true;
            // The parent scanner uses its own request code, so OnActivityResult can route its
            // results to the parent field.
            parentSerItem.BtnBarcode.SetupScanner(BarcodeRequestCodeParent);

            parentSerItem.Visibility = ViewStates.Visible;
            // Both fields start disabled; the RaiseFormStateChanged call in OnResume then sets
            // which one is usable.
            parentSerItem.Enabled = false;
            serItem.Enabled = false;

            chkAddAsAccessory.Click += chkAddAsAccessory_Click;
            chkAddAsAccessory.Visibility = ViewStates.Visible;

            btnAvailableParentItems.SetBackgroundResource(Resource.Drawable.standard_navigationbar_button_background);
            btnAvailableParentItems.SetImageResource(Resource.Drawable.ic_ab_options);
            btnAvailableParentItems.Click += btnAvailableParentItems_Click;
            btnAvailableParentItems.Visibility = ViewStates.Visible;

            lblParentItem.Visibility = ViewStates.Visible;
        }

        private void ShowAvailableParentItems()
        {
            var transaction = DialogHelper.GetDialogTransaction(this, "Dialog");
            string title = this.Resources.GetString(Resource.String.SelectIndex);
            // The list comes from the controller with the first entry preselected; the choice
            // returns through HandleRadioFragmentSelection under ItemSelectId.
            var frag = Support.RadioFragment.NewInstance(ItemSelectId, title, controller.GetAvailableParentItems(), 0);
            frag.Show(transaction, "Dialog");
        }
        #endregion

        #region ServiceDue CL
        public void controller_ProcessCountryLevelServiceDueWarnings(object sender, AllocationItemServiceDueWarningEventArgs e)
        {
            // An empty result list starts nothing.
            if (e.Results.Any())
            {
                Intent activity = new Intent(this, typeof(ServiceDueActivity));

                // The results go as JSON and ScreenFrom as an int, since the Intent carries them
                // as extras under these keys.
                var json = JsonConvert.SerializeObject(e.Results);
                activity.PutExtra("ItemNoKey", e.ItemNo);
                activity.PutExtra("ItemDescKey", e.ItemDesc);
                activity.PutExtra("ServiceDueKey", json);
                activity.PutExtra("ScreenFromKey", (int)e.ScreenFrom);

                StartActivityForResult(activity, CountryLevelServiceDueWarning);
            }
        }
        #endregion
    }
}
