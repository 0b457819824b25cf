/*
 * Lets the user find stock items by search or barcode, set a quantity and collect them as
 * additional charges for a contract, then hands the collected list back to the calling activity as
 * JSON. An AdditionalChargeController holds the form state and the list, and it is stored on
 * AdditionalChargesTaskFragment so a recreated activity reuses it instead of rebuilding it from
 * the intent. The controller raises events that the handlers here turn into view updates, dialogs
 * and sounds. Before adding or saving, the activity copies the quantity text back into controller
 * state. The adapter wraps the controller's own list, so changes to it are followed by
 * NotifyDataSetChanged.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.OffHire.AdditionalCharges;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.UI.Droid.OffHire.AdditionalCharges
{
    [Activity(Label = "@string/AdditionalCharges", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class AdditionalChargesActivity : ListActivityBase, QuestionDialogFragment.IQuestionDialogListener
    {
        #region Initialization

        /// <summary>
        /// Intent extra keys: the first and fourth are read from the starting intent, and the
        /// second and third are written to the result intent.
        /// </summary>
        public const string ContNoKey = "ContNoKey";
        public const string ItemAddedKey = "ItemAddedKey";
        public const string NewItemKey = "NewItemKey";
        public const string CurrentAdditionalChargesKey = "CurrentAdditionalChargesKey";

        /// <summary>
        /// Request codes must stay distinct, because OnActivityResult routes results by them alone.
        /// </summary>
        private const int BarcodeRequestCode = 1;
        private const int AdvancedSearchRequestCode = 2;
        private const int AdvancedSearchRequestCodeParent = 3;

        private const int ItemSelectId = 1;
        /// <summary>
        /// Must match the case in HandleQuestionDialogYes, which turns a Yes on this dialog into a
        /// forced add.
        /// </summary>
        private const int OverrideDialogId = 1;

        /// <summary>
        /// Either created in OnCreate or taken back from the task fragment, so it can outlive this
        /// activity instance.
        /// </summary>
        private AdditionalChargeController controller;
        private AdditionalChargesTaskFragment taskFragment;
        private string contNo;

        #endregion

        #region Controls

        private Button btnMinus;
        private EditText txtQuantity;
        private Button btnPlus;
        private Button btnAdd;
        private Button btnSave;
        private TextView lblItemDesc;
        private SearchItem serItem;
        private LinearLayout additionalChargesLayout;

        private AdditionalChargesAdapter adapter;

        #endregion

        /// <summary>
        /// Filled in the constructor; controller_ShowMessage looks messages up with the indexer.
        /// </summary>
        private Dictionary<AdditionalChargeController.Message, string> messageTexts;

        public override void OnBackPressed()
        {
            // While the controller is still initiating, back does nothing, so the user cannot
            // leave before the form is ready.
            if (controller.State.State != AdditionalChargeState.FormState.Initiating)
            {
                Cancel();
            }

            additionalChargesLayout.PostInvalidate();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Cancel();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        #region IQuestionDialogListener Members

        /// <summary>
        /// Yes on the override dialog repeats the add with the override flag set, after the
        /// controller has warned that the item is already on a contract.
        /// </summary>
        public void HandleQuestionDialogYes(int dialogId)
        {
            switch (dialogId)
            {
                case OverrideDialogId:
                    taskFragment.AddItem(true);
                    break;
                default:
                    break;
            }
        }

        public void HandleQuestionDialogNo(int dialogId)
        {
        }

        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // With no session the rest of setup is skipped, so no controller or controls exist for
            // this instance.
            if (Session == null)
            {
                return;
            }

            TaskFragment.GetFragment<SearchTaskFragment>(FragmentManager, "SearchTaskFragment");

            SetContentView(Resource.Layout.AdditionalCharges);
            taskFragment = TaskFragment.GetFragment<AdditionalChargesTaskFragment>(FragmentManager, "AdditionalChargesTaskFragment");

            // A null controller means a first start, so state is built from the intent; otherwise
            // the retained controller and its list are reused and the intent is ignored.
            if (taskFragment.Controller == null)
            {
                contNo = Intent.GetStringExtra(ContNoKey);

                var addedAdditionalChargeList = new List<AddedAdditionalCharge>();

                var addedItemListJson = Intent.GetStringExtra(CurrentAdditionalChargesKey);
                // The caller may pass charges already added earlier as JSON; without it the list
                // starts empty.
                if (!string.IsNullOrWhiteSpace(addedItemListJson))
                {
                    addedAdditionalChargeList = JsonConvert.DeserializeObject<List<AddedAdditionalCharge>>(addedItemListJson);
                }

                var contractHelper = new ContractHelperAllocations(Session, Session.MobileSystemOptions.GetFilterByModeAllocation(Session));
                var stockItemAvailabilityHelper = new StockItemAvailabilityHelper(Session);

                controller = new AdditionalChargeController(Session, contractHelper, stockItemAvailabilityHelper);
                controller.Initialize();

                taskFragment.Controller = controller;

                // Set after the controller is stored on the fragment, but before the adapter below
                // is built on this list.
                controller.AddedAdditionalChargeList = addedAdditionalChargeList;

                if (contNo != null)
                {
                    controller.State.ContNo = contNo;
                }
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // Handlers are attached on both paths because each new activity instance must
            // subscribe to the reused controller again.
            controller.FormStateChanged += controller_FormStateChanged;
            controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
            controller.ShowMessage += controller_ShowMessage;
            controller.ShowOverrideMessage += controller_ShowOverrideMessage;
            controller.UniqueItemFound += controller_UniqueItemFound;
            controller.ItemUnAllocatable += controller_ItemUnAllocatable;
            controller.PlaySound += controller_PlaySound;

            adapter = new AdditionalChargesAdapter(this, controller.AddedAdditionalChargeList);
            ListAdapter = adapter;

            RegisterForContextMenu(ListView);

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetupControls();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Re-raises the current state so the views are refilled from the controller after
            // creation or return from another activity.
            controller.RaiseFormStateChanged();
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Saves the typed quantity into controller state before the activity may be recreated.
            UpdateState();

            SoundPlayer.Release();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Detaches every handler so that a controller reused by a later instance stops calling
            // into this one.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
                controller.ShowOverrideMessage -= controller_ShowOverrideMessage;
                controller.ShowMessage -= controller_ShowMessage;
                controller.UniqueItemFound -= controller_UniqueItemFound;
                controller.ItemUnAllocatable -= controller_ItemUnAllocatable;
                controller.PlaySound -= controller_PlaySound;
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case BarcodeRequestCode:
                    // The barcode scanner result goes back to the search control, which started
                    // the scan with this request code.
                    serItem.BtnBarcode.HandleBarcode(resultCode, data);
                    break;

                case AdvancedSearchRequestCode:
                    HandleAdvancedSearchResult(resultCode, data, false);
                    break;

                default:
                    break;
            }
        }

        private void SetupControls()
        {
            additionalChargesLayout = FindViewById<LinearLayout>(Resource.Id.AdditionalChargesLayout);
            serItem = FindViewById<SearchItem>(Resource.Id.serItem);
            // The search control is bound to the controller, so searches it runs are handled by
            // the controller, which can raise the events handled below.
            serItem.Initialize(controller);
            serItem.BtnBarcode.SetupScanner(BarcodeRequestCode);

            btnMinus = FindViewById<Button>(Resource.Id.btnMinus);
            btnMinus.Click += btnMinus_Click;
            txtQuantity = FindViewById<EditText>(Resource.Id.txtQuantity);

            lblItemDesc = FindViewById<TextView>(Resource.Id.lblItemDesc);

            btnPlus = FindViewById<Button>(Resource.Id.btnPlus);
            btnPlus.Click += btnPlus_Click;

            btnAdd = FindViewById<Button>(Resource.Id.btnAdd);
            btnAdd.Click += btnAdd_Click;

            btnSave = FindViewById<Button>(Resource.Id.btnSave);
            btnSave.Click += btnSave_Click;
        }

        void btnSave_Click(object sender, System.EventArgs e)
        {
            // Saving does not add the item currently in the form; only the charges already in the
            // list are returned.
            UpdateState();
            FinishAfterItemAdded();
        }

        private void btnPlus_Click(object sender, System.EventArgs e)
        {
            // Adds one to the parsed quantity, for example "3" becomes "4".
            var quantity = txtQuantity.Text.ConvertToDouble();
            quantity++;
            txtQuantity.Text = quantity.ToString();
        }

        void btnAdd_Click(object sender, System.EventArgs e)
        {
            UpdateState();
            // The controller decides whether the item can be added and may instead raise a message
            // or the override event.
            controller.AddAdditionalChargeToList(false, false, "");
            adapter.NotifyDataSetChanged();
            additionalChargesLayout.PostInvalidate();
        }

        void btnMinus_Click(object sender, System.EventArgs e)
        {
            var quantity = txtQuantity.Text.ConvertToDouble();
            // Keeps the quantity at one or above: "3" becomes "2", while "1" is left unchanged.
            if (quantity > 1)
            {
                quantity--;
                txtQuantity.Text = quantity.ToString();
            }
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            MenuInflater.Inflate(Resource.Menu.AdditionalCharges, menu);
            var deleteItem = menu.FindItem(Resource.Id.Menu_Delete);
            deleteItem.SetEnabled(true);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.Menu_Delete:
                    // The long-pressed or tapped row position picks the charge out of the adapter,
                    // which uses the controller's list.
                    var addedAdditionalCharge = adapter[((AdapterView.AdapterContextMenuInfo)item.MenuInfo).Position];
                    controller.CancelAddedItem(addedAdditionalCharge);
                    return true;
                default:
                    return base.OnContextItemSelected(item);
            }
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            var addedCharge = adapter[position];

            // A tap opens the same context menu as a long press, so it also offers Delete.
            OpenContextMenu(v);
        }

        private void HandleAdvancedSearchResult(Result resultCode, Intent data, bool parentItem)
        {
            // A cancelled advanced search leaves the form untouched; on Ok the chosen item number
            // is run as a search.
            if (resultCode == Result.Ok)
            {
                var text = data.GetStringExtra("Result");
                serItem.Search(text, true);
            }
        }

        private void UpdateState()
        {
            // Unique items keep the quantity the controller set, and the text box is only read for
            // non-unique items.
            if (!controller.State.ItemUnique)
            {
                controller.State.Quantity = txtQuantity.Text.ConvertToDouble();
            }
        }

        private void Cancel()
        {
            // Asks for confirmation only when charges have been collected; an empty list finishes
            // straight away with Canceled.
            if (controller.AddedAdditionalChargeList.Any())
            {
                DialogHelper.ShowAreYouSure(this, GetString(Resource.String.UnsavedChangesMessage),
                    (x, y) =>
                    {
                        SetResult(Result.Canceled);
                        Finish();
                    },
                    (x, y) => { });
            }
            else
            {
                SetResult(Result.Canceled);
                Finish();
            }
        }

        private void controller_FormStateChanged(object sender, System.EventArgs e)
        {
            // Runs on the UI thread because it changes views and the controller may raise the
            // event from elsewhere.
            RunOnUiThread(() =>
            {
                // Enables and disables controls first, then copies item number, quantity and
                // description from the state.
                StateUpdate();
                var state = controller.State;

                serItem.Text = state.ItemNo;

                txtQuantity.Text = state.Quantity.ToString();

                TextViewHelper.SetTextAndVisibility(lblItemDesc, state.ItemDescription);
                adapter.NotifyDataSetChanged();
            });
        }

        private void controller_ShowAdvancedSearchItem(object sender, AppBusinessServices.EventArgClasses.ShowAdvancedStockItemSearchEventArgs e)
        {
            StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e);
        }

        private void controller_ShowOverrideMessage(object sender, System.EventArgs e)
        {
            var title = Resources.GetString(Resource.String.Warning);
            var message = Resources.GetString(Resource.String.StockItemIsAlreadyOnContractOverride);

            DialogHelper.ShowYesNoFragment(this, title, message, OverrideDialogId, null);
        }

        private void controller_UniqueItemFound(object sender, System.EventArgs e)
        {
            RunOnUiThread(() =>
            {
                // A unique item found by the search is added at once without the override flag.
                taskFragment.AddItem(false);
            });
        }

        protected void controller_ItemUnAllocatable(object sender, ItemSearchEventArgs args)
        {
            RunOnUiThread(() =>
            {
                // The warning text is filled with the item number, its mobile item type and the
                // product type from app settings.
                DialogHelper.ShowWarning(this, string.Empty,
                    string.Format(Resources.GetString(Resource.String.ItemUnAllocatable), args.Item.ItemNo, args.Item.MobileItemType, Session.AppSettings.ProductType));
            });
        }

        protected void controller_PlaySound(object sender, AppBusinessServices.EventArgClasses.PlaySoundEventArgs e)
        {
            SoundPlayer.PlaySound(this, e.SoundType);
        }

        private void FinishAfterItemAdded()
        {
            var intent = new Intent();
            intent.PutExtra(ItemAddedKey, true);
            // The JSON list is attached only when it is not empty; ItemAddedKey is set either way.
            if (controller.AddedAdditionalChargeList.Any())
            {
                var addedItemListJson = JsonConvert.SerializeObject(controller.AddedAdditionalChargeList);
                intent.PutExtra(NewItemKey, addedItemListJson);
            }

            SetResult(Result.Ok, intent);
            Finish();
        }

        private void controller_ShowMessage(object sender, AppBusinessServices.EventArgClasses.ShowMessageEnumEventArgs<AdditionalChargeController.Message> e)
        {
            RunOnUiThread(() =>
                        {
                            var messageText = messageTexts[e.Message];
                            var title = Resources.GetString(Resource.String.Warning);
                            DialogHelper.ShowMessage(this, title, messageText);
                        });
        }

        /// <summary>
        /// Sets which controls are enabled from the controller state and the item's uniqueness.
        /// </summary>
        void StateUpdate()
        {
            var state = controller.State;

            var confirmationFormState = false;
            // In the Search state only the search control is enabled. Otherwise search is disabled
            // and Add is enabled, and the quantity controls are enabled only for non-unique items.
            if (state.State == AdditionalChargeState.FormState.Search)
                confirmationFormState = true;

            serItem.Enabled = confirmationFormState;

            btnMinus.Enabled = !confirmationFormState && !state.ItemUnique;
            txtQuantity.Enabled = !confirmationFormState && !state.ItemUnique;
            btnPlus.Enabled = !confirmationFormState && !state.ItemUnique;
            btnAdd.Enabled = !confirmationFormState;
        }

        public AdditionalChargesActivity()
        {
            // Only these four messages have texts, so they are the only ones
            // controller_ShowMessage can show.
            messageTexts = new Dictionary<AdditionalChargeController.Message, string>
                               {
                                   { AdditionalChargeController.Message.InsufficientStock, Mobile.Common.Resources.Strings.InsufficientStock },
                                   { AdditionalChargeController.Message.ItemAlreadyOnContract, Mobile.Common.Resources.Strings.ItemAlreadyOnContract },
                                   { AdditionalChargeController.Message.UniqueItemAlreadyOnContract, Mobile.Common.Resources.Strings.UniqueItemAlreadyOnContract },
                                   { AdditionalChargeController.Message.UniqueItemAlreadyAdded, Mobile.Common.Resources.Strings.UniqueItemAlreadyAdded },
                               };
        }
    }
}
