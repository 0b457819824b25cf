/*
 * Runs the off-hire items screen, where items are entered by typing, camera scan or NFC and each
 * entry is handed to an ItemOffHireController that owns the list and header state. Initialize must
 * supply the controller before the view is created, because OnCreateView subscribes to its events
 * at once; OnDestroy removes the same handlers. Controller events refresh the list adapter and
 * controls on the UI thread and may open yes/no prompts or the item detail screen. Child screens
 * for contract, account, item detail and scan-error reporting are started with request codes that
 * OnActivityResult dispatches on. Save asks for confirmation, and the Yes answer hands processing
 * to OffHireItemsTaskFragment.
 */
using System;
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.OffHire;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire;
using elsaRa.Mobile.Common;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Core.OffHire.TextManagers;
using elsaRa.Mobile.UI.Droid.Barcode;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    /// <summary>
    /// Acts as the listener for question dialogs, so the save confirmation's answer comes back
    /// through HandleQuestionDialogYes and HandleQuestionDialogNo.
    /// </summary>
    internal class OffHireItemsFragment : ListFragment, QuestionDialogFragment.IQuestionDialogListener
    {
        /// <summary>
        /// These five request codes are the only way OnActivityResult tells child screens apart, so
        /// each must stay distinct.
        /// </summary>
        const int ItemBarcodeRequestCode = 1;
        const int ContractBarcodeRequestCode = 2;
        const int SelectContractRequestCode = 3;
        const int ItemDetailRequestCode = 4;
        const int SelectAccountRequestCode = 5;
        /// <summary>
        /// Matched in HandleQuestionDialogYes; any other dialog id leads to no action.
        /// </summary>
        const int ConfirmOffhireDialogId = 1;
        /// <summary>
        /// A height limit in density-independent pixels used by CheckShortScreen; below it the
        /// header starts collapsed.
        /// </summary>
        const float ShortScreen = 400f;

        /// <summary>
        /// Stays null until Initialize runs; OnCreateView dereferences it, and OnDestroy checks it
        /// for null before unsubscribing.
        /// </summary>
        ItemOffHireController controller;
        EditText txtItemNo;
        EditText txtContractNo;
        CheckBox chkDamageItem;
        CheckBox chkDamageBatch;
        BarcodeButton btnItemBarcode;
        BarcodeButton btnContractBarcode;
        Button btnSave;
        View lblItem;
        View lblContract;
        View layDamage;
        View layContract;
        OffHireItemListAdapter adapter;
        TextView txtDate;
        TextView lblDate;
        /// <summary>
        /// Mirrors whether the header views are shown, so OnPrepareOptionsMenu can offer only the
        /// matching expand or compress action.
        /// </summary>
        bool headerExpanded;
        SupplierRecallWarningManager supplierRecallWarningManager;
        ItemOffHireItem scanErrorItem;

        /// <summary>
        /// Looked up again on every access rather than cached, so each check reads whatever session
        /// SessionLocator returns at that moment.
        /// </summary>
        public Session Session => SessionLocator.GetSession(false);

        public OffHireItemsFragment()
        {
        }

        /// <summary>
        /// Must be called before the fragment's view is created, because OnCreateView and
        /// OnActivityCreated both read the controller.
        /// </summary>
        public void Initialize(ItemOffHireController controller)
        {
            this.controller = controller;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this call, OnCreateOptionsMenu and OnPrepareOptionsMenu are never invoked
            // for this fragment.
            SetHasOptionsMenu(true);
        }

        public override void OnResume()
        {
            base.OnResume();

            // NFC reader mode is turned on only when the system option is enabled and the device
            // supports it; tags read this way go through ProcessBarcode, the same path as typed or
            // scanned item numbers.
            if (Session.MobileSystemOptions.EnableNfc && NfcTools.DeviceCompatible())
            {
                NfcListFragment nfcListFragment = new NfcListFragment(ProcessBarcode);

                NfcTools.EnableNfcAdapterReaderMode(Activity, nfcListFragment, this);
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            // Copies the header controls back into controller.State so they survive the pause;
            // UpdateState writes them back into the controls later.
            controller.State.ContractNo = txtContractNo.Text;
            controller.State.DamageBatch = chkDamageBatch.Checked;
            controller.State.DamageItem = chkDamageItem.Checked;

            // The date is parsed only when the text is not blank; it expects the short date text
            // that UpdateState places in the field, read with the current culture.
            if (!string.IsNullOrWhiteSpace(txtDate.Text))
            {
                controller.State.Date = Convert.ToDateTime(txtDate.Text);
            }

            if (Session.MobileSystemOptions.EnableNfc)
            {
                NfcTools.DisableNfcAdapterReaderMode(Activity);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Each handler added here is removed in OnDestroy; a new subscription needs a matching
            // removal there.
            controller.FormStateChanged += new EventHandler(controller_FormStateChanged);
            controller.ItemUpdated += controller_ItemUpdated;
            controller.ItemsUpdated += controller_ItemsUpdated;
            controller.MeteredItemFound += controller_MeteredItemFound;
            controller.MeteredFuelItemFound += controller_MeteredFuelItemFound;
            controller.FuelItemFound += controller_FuelItemFound;

            // This same manager instance is the one unsubscribed in OnDestroy, so it must not be
            // replaced between the two calls.
            supplierRecallWarningManager = new SupplierRecallWarningManager(Activity);
            controller.SupplierRecallsFound += supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
            controller.ReportScanErrorBtnClicked += controller_ReportScanError;

            View v = inflater.Inflate(Resource.Layout.fragment_offhireitems, container, false);

            // SetupControls has to run first, because UpdateState writes into the fields it looks
            // up.
            SetupControls(v);
            UpdateState();
            return v;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Long-pressing a row opens the context menu inflated in OnCreateContextMenu, which
            // offers cancelling that item.
            RegisterForContextMenu(ListView);

            OffHireItemHelper OIhelper = new OffHireItemHelper(new OffHireTextManager(), controller.Session);
            // The adapter wraps controller.State.Items; the ItemUpdated and ItemsUpdated handlers
            // refresh it through this field.
            adapter = new OffHireItemListAdapter(Activity, controller.State.Items, OIhelper, controller);

            ListAdapter = adapter;
        }

        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
        {
            // Cancelled or failed results are passed to the base class and change nothing here.
            if (resultCode != Result.Ok)
            {
                base.OnActivityResult(requestCode, resultCode, intent);
            }
            else
            {
                switch (requestCode)
                {
                    case ItemBarcodeRequestCode:
                        // The camera scanner returns its text in the SCAN_RESULT extra; an item
                        // scan is processed exactly like typed input.
                        string barcode = intent.GetStringExtra("SCAN_RESULT");

                        ProcessBarcode(barcode);
                        break;
                    case ContractBarcodeRequestCode:
                        string contractNo = intent.GetStringExtra("SCAN_RESULT");

                        controller.SetScannedContract(contractNo);
                        break;
                    case SelectContractRequestCode:
                        string target = intent.GetStringExtra("Target");
                        string result = intent.GetStringExtra("Result");
                        string itemKey = intent.GetStringExtra("ItemKey");
                        bool isResultItemKey = intent.GetBooleanExtra("IsResultItemKey", false);

                        // The override flag is set on the controller in both branches below,
                        // before either result is processed.
                        controller.overrideConfiguredSearch = true;
                        // When the chosen row names an item, Result is a contract number put into
                        // the text box so ProcessItemFromSelectContract reads it, and ItemKey
                        // names the item; otherwise Result is the contract chosen for the row
                        // named by Target.
                        if (isResultItemKey)
                        {
                            txtContractNo.Text = result;
                            ProcessItemFromSelectContract(itemKey, target);
                        }
                        else
                        {
                            SetSelectedContract(target, result);
                        }

                        break;
                    case ItemDetailRequestCode:
                        // After the detail screen closes with OK, the controller is initialized
                        // again before the list is used further.
                        controller.Initialize();
                        break;
                    case SelectAccountRequestCode:
                        string accountTarget = intent.GetStringExtra("Target");
                        string accountResult = intent.GetStringExtra("Result");
                        string searchText = intent.GetStringExtra("SearchText");

                        // An account choice continues straight into a contract search, filtered by
                        // that account and using the original text that StartAccountSearch sent as
                        // SearchText.
                        StartContractSearch(accountTarget, searchText, accountResult);
                        break;
                    default:
                        base.OnActivityResult(requestCode, resultCode, intent);
                        break;
                }
            }
        }

        /// <summary>
        /// A row tap depends on its status: Search starts a lookup, OK opens details and
        /// BreakPackageGroup goes to the controller; any other status does nothing.
        /// </summary>
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            ItemOffHireItem item = adapter[position];

            switch (item.Status)
            {
                case ItemOffHireItem.StatusEnum.Search:
                    // The barcode is searched on when present, and the typed item number is used
                    // when the barcode is blank.
                    var value = String.IsNullOrWhiteSpace(item.Barcode) ? item.ItemNo : item.Barcode;

                    // The account step is inserted only when the filter option is on and the
                    // session is corporate; otherwise the contract search starts directly.
                    if (Session.MobileSystemOptions.FilterByAccountWhenIdentifyingContracts && Session.IsCorporate)
                    {
                        StartAccountSearch(item.Key, value);
                    }
                    else
                    {
                        StartContractSearch(item.Key, value);
                    }
                    break;
                case ItemOffHireItem.StatusEnum.OK:
                    ShowItemDetails(item);
                    break;
                case ItemOffHireItem.StatusEnum.BreakPackageGroup:
                    controller.BreakPackageGroup(item);
                    break;
            }
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            Activity.MenuInflater.Inflate(Resource.Menu.menu_offhreitems, menu);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // The cast holds because the context menu is registered only on the ListView, and
            // Position indexes the same adapter.
            AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            var target = adapter[info.Position];

            if (item.ItemId == Resource.Id.MENU_CANCEL_ITEM)
            {
                controller.CancelItem(target);

                return true;
            }

            return base.OnContextItemSelected(item);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.menu_offhireitems, menu);
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            base.OnPrepareOptionsMenu(menu);

            // Exactly one of expand and compress is visible at a time; SetHeaderSize invalidates
            // the menu so this runs again after each toggle.
            menu.FindItem(Resource.Id.menu_expand).SetVisible(!headerExpanded);
            menu.FindItem(Resource.Id.menu_compress).SetVisible(headerExpanded);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.MENU_CLEAR_ALL:
                    controller.ClearErrors();
                    return true;
                case Resource.Id.menu_expand:
                    SetHeaderSize(true);
                    return true;
                case Resource.Id.menu_compress:
                    SetHeaderSize(false);
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ItemUpdated -= controller_ItemUpdated;
                controller.ItemsUpdated -= controller_ItemsUpdated;
                controller.MeteredItemFound -= controller_MeteredItemFound;
                controller.MeteredFuelItemFound -= controller_MeteredFuelItemFound;
                controller.FuelItemFound -= controller_FuelItemFound;
                controller.SupplierRecallsFound -= supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
                controller.ReportScanErrorBtnClicked -= controller_ReportScanError;
            }
        }

        public void HandleQuestionDialogYes(int dialogId)
        {
            if (dialogId == ConfirmOffhireDialogId)
            {
                // Only the off-hire confirmation leads to processing; other dialog ids reaching
                // this listener are ignored.
                ProcessOffHire();
            }
        }

        public void HandleQuestionDialogNo(int dialogId)
        {
            // Nothing.
        }

        /// <summary>
        /// From a row tap the account is left empty; from the account screen it carries the chosen
        /// account into controller.ContractSearch.
        /// </summary>
        private void StartContractSearch(string targetKey, string barcode, string account = "")
        {
            // The controller's search result string is passed to the SelectContract screen, and
            // Target carries the row key back so the result applies to that row.
            string searchResult = controller.ContractSearch(barcode, account);

            Intent intent = new Intent(Activity, typeof(SelectContract));

            intent.PutExtra("ContractDetilasKey", searchResult);
            intent.PutExtra("Target", targetKey);

            StartActivityForResult(intent, SelectContractRequestCode);
        }

        private void StartAccountSearch(string targetKey, string barcode)
        {
            string searchResult = controller.AccountSearch(barcode);

            Intent intent = new Intent(Activity, typeof(SelectAccount));

            intent.PutExtra("AccountDetailsKey", searchResult);
            intent.PutExtra("Target", targetKey);
            // SearchText is sent along so the account screen can return it, letting
            // OnActivityResult resume the contract search with the same text.
            intent.PutExtra("SearchText", barcode);

            StartActivityForResult(intent, SelectAccountRequestCode);
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            UpdateState();
        }

        /// <summary>
        /// Does nothing while the fragment is detached. Otherwise it replaces a placeholder date
        /// with today and pushes State into the controls.
        /// </summary>
        private void UpdateState()
        {
            if (Activity != null)
            {
                DateTime blankDateLinux = new DateTime(1, 1, 1, 0, 0, 0);
                DateTime blankDateWindows = new DateTime(1899, 12, 30, 0, 0, 0);

                string currentOffHireDateStr = controller.State.Date.ToString("yyyy/MM/dd");
                string presetOffHireDateStrLinux = blankDateLinux.ToString("yyyy/MM/dd");
                string presetOffHireDateStrWindows = blankDateWindows.ToString("yyyy/MM/dd");

                // Dates are compared as yyyy/MM/dd text, so the time part is ignored. Both the
                // year 1 value and 30 Dec 1899 count as unset; for example, a State.Date of
                // 1899-12-30 10:00 formats as the second placeholder and becomes today's date with
                // no time part.
                if (currentOffHireDateStr == presetOffHireDateStrLinux || currentOffHireDateStr == presetOffHireDateStrWindows)
                {
                    controller.State.Date = DateTime.Now.Date;
                }

                // The controls are written on the UI thread whatever thread raised
                // FormStateChanged, while the date fix above runs on the calling thread.
                Activity.RunOnUiThread(() =>
                {
                    txtContractNo.Text = controller.State.ContractNo;
                    chkDamageBatch.Checked = controller.State.DamageBatch;
                    chkDamageItem.Checked = controller.State.DamageItem;
                    txtDate.SetTextAsLink(controller.State.Date.ToShortDateString());
                });
            }
        }

        private void SetupControls(View v)
        {
            txtItemNo = v.FindViewById<EditText>(Resource.Id.txtItemNo);
            // Item input is taken two ways: an Enter key-up in KeyPress, or text that ends with a
            // newline in TextChanged.
            txtItemNo.KeyPress += txtItemNo_KeyPress;
            txtItemNo.TextChanged += txtItemNo_TextChanged;

            txtContractNo = v.FindViewById<EditText>(Resource.Id.txtContractNo);

            btnItemBarcode = v.FindViewById<BarcodeButton>(Resource.Id.btnItemBarcode);
            btnItemBarcode.SetupScanner(this, ItemBarcodeRequestCode);

            btnContractBarcode = v.FindViewById<BarcodeButton>(Resource.Id.btnContractBarcode);
            btnContractBarcode.SetupScanner(this, ContractBarcodeRequestCode);

            chkDamageBatch = v.FindViewById<CheckBox>(Resource.Id.chkDamageBatch);
            chkDamageBatch.CheckedChange += BulkDamageChanged;

            chkDamageItem = v.FindViewById<CheckBox>(Resource.Id.chkDamageItem);
            chkDamageItem.CheckedChange += DamageItemChanged;

            btnSave = v.FindViewById<Button>(Resource.Id.btnSave);
            btnSave.Click += btnSave_Click;

            lblItem = v.FindViewById(Resource.Id.layoutItemNo);
            lblContract = v.FindViewById(Resource.Id.layoutContractNo);
            layDamage = v.FindViewById(Resource.Id.layDamageSelection);
            layContract = v.FindViewById(Resource.Id.layContractNo);

            txtDate = v.FindViewById<TextView>(Resource.Id.txtOffHireDate);
            lblDate = v.FindViewById<TextView>(Resource.Id.label_offHiredate);

            // With the option off, the date field and its label are hidden and no picker is
            // offered, but State.Date is still kept and filled by UpdateState.
            if (Session.MobileSystemOptions.SelectOffHireDate)
            {
                txtDate.Click += txtDate_Click;
            }
            else
            {
                txtDate.Visibility = ViewStates.Gone;
                lblDate.Visibility = ViewStates.Gone;
            }

            // Short screens start with the header collapsed; the options menu can expand it again.
            SetHeaderSize(!CheckShortScreen());
        }

        private void BulkDamageChanged(object sender, CheckBox.CheckedChangeEventArgs e)
        {
            // Batch and item damage exclude each other: checking one unchecks the other, whose own
            // handler then sets its State flag to false.
            if (e.IsChecked)
            {
                controller.State.DamageBatch = true;
                chkDamageItem.Checked = false;
            }
            else
            {
                controller.State.DamageBatch = false;
            }
        }

        private void DamageItemChanged(object sender, CheckBox.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                controller.State.DamageItem = true;
                chkDamageBatch.Checked = false;
            }
            else
            {
                controller.State.DamageItem = false;
            }
        }

        private void txtItemNo_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Acting only on key-up keeps a single press from processing the item twice, once on
            // key-down and once on key-up.
            if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up) // Perform this action only once!!
            {
                ProcessBarcode(txtItemNo.Text);
                KeyboardHelper.HideSoftKeyboard(Activity, txtItemNo);
            }
            else
            {
                // This is important, otherwise the keypressed will be ignored, we are only handling a single event here!!
                e.Handled = false;
            }
        }

        private void txtItemNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A trailing newline marks the entry as complete; Trim removes it before processing,
            // and ProcessBarcode then clears the box.
            if (txtItemNo.Text.EndsWith("\n"))
            {
                ProcessBarcode(txtItemNo.Text.Trim());
            }
        }

        /// <summary>
        /// Follows the same steps as ProcessBarcode but calls the controller's select-contract
        /// variant, using the contract number OnActivityResult has just placed in the text box.
        /// </summary>
        public void ProcessItemFromSelectContract(string itemNo, string targetKey = "")
        {
            string contractNo = txtContractNo.Text;
            string errorMessage = controller.ProcessItemFromSelectContract(itemNo, contractNo, chkDamageItem.Checked, chkDamageBatch.Checked, string.Empty, 1.0, targetKey);

            if (!string.IsNullOrEmpty(errorMessage))
            {
                DialogHelper.ShowWarning(Activity, string.Empty, errorMessage);
            }
            else
            {
                if (chkDamageItem.Checked)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        chkDamageItem.Checked = false;
                    });
                }
            }
            Activity.RunOnUiThread(() =>
            {
                txtItemNo.Text = string.Empty;
                txtContractNo.Text = string.Empty;
            });
        }

        /// <summary>
        /// Called from Enter, a trailing newline, camera scans and NFC tags. It sends the item with
        /// the current contract text and damage flags, and an error message from the controller is
        /// shown as a warning.
        /// </summary>
        public void ProcessBarcode(string barcode, string targetKey = "")
        {
            string contractNo = txtContractNo.Text;
            string errorMessage = controller.ProcessBarcode(barcode, contractNo, chkDamageItem.Checked, chkDamageBatch.Checked, string.Empty, 1.0, targetKey);

            if (!string.IsNullOrEmpty(errorMessage))
            {
                DialogHelper.ShowWarning(Activity, string.Empty, errorMessage);
            }
            else
            {
                // After a successful item, only item-level damage is reset, so it applies to one
                // item; batch damage stays on for the items that follow.
                if (chkDamageItem.Checked)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        chkDamageItem.Checked = false;
                    });
                }
            }
            // Both boxes are cleared even after an error. Clearing txtItemNo fires TextChanged
            // again, but empty text has no trailing newline, so nothing is processed a second
            // time.
            Activity.RunOnUiThread(() =>
            {
                txtItemNo.Text = string.Empty;
                txtContractNo.Text = string.Empty;
            });
        }

        /// <summary>
        /// Refreshes the list and scrolls to the first row whose Key matches the updated item. An
        /// item in Error status makes the device vibrate, and showDetail opens its detail screen.
        /// </summary>
        private void controller_ItemUpdated(ItemOffHireItem item, bool showDetail)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    adapter.NotifyDataSetChanged();

                    for (int i = 0; i < adapter.Count; i++)
                    {
                        if (adapter[i].Key == item.Key)
                        {
                            ListView.SmoothScrollToPosition(i);
                            break;
                        }
                    }
                });
            }

            if (item.Status == ItemOffHireItem.StatusEnum.Error)
            {
                DialogHelper.Vibrate(Activity);
            }

            if (showDetail)
            {
                ShowItemDetails(item);
            }
        }

        /// <summary>
        /// Swaps the adapter's contents for the controller's current list; when the fragment is
        /// detached, Activity is null and nothing runs.
        /// </summary>
        private void controller_ItemsUpdated(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(() =>
            {
                adapter.UpdateItems(controller.State.Items);
            });
        }

        /// <summary>
        /// The item is cast to ItemOffHireItem. Yes opens its detail screen and No just closes the
        /// prompt; the metered and fuel handlers below work the same way with different messages.
        /// </summary>
        private void controller_MeteredFuelItemFound(object sender, OffHireItem item)
        {
            Activity?.RunOnUiThread(() =>
            {
                ItemOffHireItem target = (ItemOffHireItem)item;

                DialogHelper.ShowYesNo(this.Activity,
                    this.Activity.GetString(Resource.String.msgMeteredFuelConfirmTitle),
                    this.Activity.GetString(Resource.String.msgMeteredFuelConfirm),
                    (x, y) => this.ShowItemDetails(target),
                    (x, y) => { });
            });
        }

        private void controller_MeteredItemFound(object sender, OffHireItem item)
        {
            Activity?.RunOnUiThread(() =>
            {
                ItemOffHireItem target = (ItemOffHireItem)item;

                DialogHelper.ShowYesNo(Activity,
                    this.Activity.GetString(Resource.String.msgMeteredConfirmTitle),
                    this.Activity.GetString(Resource.String.msgMeteredConfirm),
                    (x, y) => this.ShowItemDetails(target),
                    (x, y) => { });
            });
        }

        private void controller_FuelItemFound(object sender, OffHireItem item)
        {
            Activity?.RunOnUiThread(() =>
            {
                ItemOffHireItem target = (ItemOffHireItem)item;

                DialogHelper.ShowYesNo(Activity,
                    this.Activity.GetString(Resource.String.msgNoUnitsConfirmTitle),
                    this.Activity.GetString(Resource.String.msgNoUnitsConfirm),
                    (x, y) => this.ShowItemDetails(target),
                    (x, y) => { });
            });
        }

        /// <summary>
        /// The controller returns an error message, and an empty or null result means the contract
        /// was applied without a warning.
        /// </summary>
        private void SetSelectedContract(string target, string contract)
        {
            string result = controller.SelectContract(target, contract);

            if (!string.IsNullOrEmpty(result))
            {
                DialogHelper.ShowWarning(Activity, string.Empty, result);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Nothing is processed yet; the answer arrives in HandleQuestionDialogYes with
            // ConfirmOffhireDialogId.
            DialogHelper.ShowAreYouSure(Activity, Resource.String.confirm_process_offhire, ConfirmOffhireDialogId, Tag);
        }

        private void ProcessOffHire()
        {
            // The task fragment is fetched from the FragmentManager under its class name as tag,
            // and the off-hire run is started through it.
            OffHireItemsTaskFragment fragment = TaskFragment.GetFragment<OffHireItemsTaskFragment>(Activity.FragmentManager, typeof(OffHireItemsTaskFragment).Name);

            fragment.ProcessOffHires();
        }

        private void ShowItemDetails(ItemOffHireItem item)
        {
            Intent intent = new Intent(Activity, typeof(OffhireItemActivity));
            intent.PutExtra("ItemKey", item.Key);
            intent.PutExtra("ModeKey", 1);

            StartActivityForResult(intent, ItemDetailRequestCode);
        }

        /// <summary>
        /// Shows or hides the four header views together, records the state in headerExpanded and
        /// rebuilds the options menu to match.
        /// </summary>
        private void SetHeaderSize(bool expanded)
        {
            ViewStates showHeader = ViewStates.Visible;
            headerExpanded = true;

            if (!expanded)
            {
                showHeader = ViewStates.Gone;
                headerExpanded = false;
            }

            lblItem.Visibility = showHeader;
            lblContract.Visibility = showHeader;
            layDamage.Visibility = showHeader;
            layContract.Visibility = showHeader;

            Activity.InvalidateOptionsMenu();
        }

        private bool CheckShortScreen()
        {
            bool shortScreen = false;

            DisplayMetrics metrics = Resources.DisplayMetrics;

            // Height in pixels divided by density gives density-independent pixels; for example,
            // 720 px at density 2.0 gives 360, which is below 400, so the screen counts as short.
            if (metrics.HeightPixels / metrics.Density < ShortScreen)
            {
                shortScreen = true;
            }

            return shortScreen;
        }

        /// <summary>
        /// Builds the extras for the scan-error report from the failed item. The description comes
        /// from the item itself; failing that, it is looked up from InputItemNo through the stock
        /// item service; otherwise it is left empty.
        /// </summary>
        private void controller_ReportScanError(object sender, ItemOffHireController.ReportScanErrorEventArgs e)
        {
            Intent intent = new Intent(Activity, typeof(ReportScanError.ReportScanErrorActivity));

            intent.PutExtra("AcctNo", e.item.Account);

            intent.PutExtra("AcctName", e.item.AccountName);

            intent.PutExtra("ContNo", e.item.Contract);

            if (!string.IsNullOrWhiteSpace(e.item.ItemDesc))
            {
                intent.PutExtra("ItemDesc", e.item.ItemDesc);
            }
            else if (!string.IsNullOrWhiteSpace(e.item.InputItemNo))
            {
                // The lookup treats InputItemNo as a barcode at the session's depot. UniqueItem is
                // only filled in this branch, from the found item or as zero when none is found.
                var stockItemServices = AppBusinessServices.Helpers.StockItemHelpers.ItemHelper.GetProductSpecificInstance(Session);
                var item = stockItemServices.GetItem(e.item.InputItemNo, Session.Depot, StockItemEnums.SearchActive.DateAndStatusActive, StockItemEnums.SearchUnique.UniqueFirst, string.Empty, StockItemEnums.SearchType.AvailableToHire, string.Empty, StockItemIdentifierEnum.Barcode, string.Empty, false, false, false, false);
                if (item != null)
                {
                    intent.PutExtra("ItemDesc", item.Description);
                    intent.PutExtra("UniqueItem", item.Unique);
                }
                else
                {
                    intent.PutExtra("ItemDesc", string.Empty);
                    intent.PutExtra("UniqueItem", 0);
                }
            }
            else
            {
                intent.PutExtra("ItemDesc", string.Empty);
            }

            intent.PutExtra("ItemNo", e.item.InputItemNo);

            intent.PutExtra("ScrnMsg", e.item.Details);

            intent.PutExtra("SrcScrn", GetString(Resource.String.report_scan_error_offhire_screen_title));

            intent.PutExtra("SrcValue", 1);

            intent.PutExtra("LastUniqueItemContNo", controller.LastUniqueItemContract);

            intent.PutExtra("ItemStatus", (int)e.item.Status);

            StartActivity(intent);
        }

        private void txtDate_Click(object sender, EventArgs args)
        {
            // The picker opens at the current State.Date and reports the chosen date through
            // controller.UpdateDate.
            DatePickerFragment frag = new DatePickerFragment(controller.State.Date, controller.UpdateDate);

            frag.Show(FragmentManager, "DatePicker");
        }
    }
}
