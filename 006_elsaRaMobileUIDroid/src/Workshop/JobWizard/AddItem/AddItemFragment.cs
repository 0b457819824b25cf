/*
 * Shows and edits the form for adding an item to a job, keeping its views in step with the
 * controller's AddItemFormState. The host activity passes in the controller through Init. After
 * that, controller events redraw the views via RefreshState. UpdateState copies view values back
 * into the state before validation, on pause and before saving. The item type spinner picks one of
 * three layouts: free text, a part request with its own fields, or a searchable item number with
 * barcode scanning and advanced search. A save is validated here and then handed to
 * AddItemTaskFragment, which runs it in the background.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.AddItem
{
    internal class AddItemFragment : SearchFragmentBase<SearchItem>
    {
        /// <summary>
        /// Request codes that let OnActivityResult tell a barcode scan result from an advanced
        /// search result.
        /// </summary>
        private const int BarcodeRequestCode = 1;
        private const int AdvancedSearchRequestCode = 2;

        /// <summary>
        /// Spinner positions that get special layouts; any other position is treated as a searched
        /// item number. The spinner position is stored directly as ItemType, so these must match
        /// the order of the controller's type list.
        /// </summary>
        private const int ItemTypeCustom = 1;
        private const int ItemTypePartRequest = 2;

        private AddItemController controller;

        private Spinner spiItemType;
        private EditText txtText;
        private Button btnMinus;
        private EditText txtQuantity;
        private Button btnPlus;
        private CheckBox chkRecharge;
        private CheckBox chkBackOrder;
        private Button btnSave;

        private LinearLayout layPartRequest;
        private EditText txtPartNumber;
        private EditText txtAfterMarketPartNumber;
        private EditText txtSupplier;
        private EditText txtReason;
        private EditText txtDescription;
        private EditText txtPrice;

        private TextView labItem;

        public AddItemFragment() { }

        /// <summary>
        /// Subscribes to controller events only when the controller changes, so repeated calls with
        /// the same instance do not stack handlers. The adapter, search control, scanner and
        /// back-order visibility are set up on every call. It needs the views from SetupControls,
        /// which OnCreateView runs before OnActivityCreated triggers this call.
        /// </summary>
        public void Init(AddItemController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
                this.controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
            }
            spiItemType.Adapter = GetSpinnerAdapter();
            serItem.Initialize(this.controller);
            serItem.BtnBarcode.SetupScanner(this, BarcodeRequestCode);

            // Back ordering is hidden when PO requests are off or the screen was opened from job
            // creation. RefreshState applies the same rule again at its end.
            if (!Session.MobileSystemOptions.PORequest
                || controller.FromCreation)
            {
                chkBackOrder.Visibility = ViewStates.Gone;
            }
            RefreshState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.fragment_additem, container, false);
            SetupControls(v);
            return v;
        }

        /// <summary>
        /// Hands this fragment to the host activity so it can call Init with its controller.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (Activity is IFragmentActivity) ((IFragmentActivity)Activity).InitializeFragment(this);
        }

        /// <summary>
        /// Copies the current view values into the state before SaveState, so edits survive the
        /// screen being paused.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            UpdateState();
            controller.SaveState();
        }

        /// <summary>
        /// Detaches the handlers added in Init, because the task fragment keeps the controller and
        /// it can outlive this fragment.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
            }
        }

        /// <summary>
        /// Barcode results go to the search control's scanner button, advanced search results go to
        /// HandleAdvancedSearchResult, and any other request code goes to the base class.
        /// </summary>
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case BarcodeRequestCode:
                    serItem.BtnBarcode.HandleBarcode(resultCode, data);
                    break;
                case AdvancedSearchRequestCode:
                    HandleAdvancedSearchResult(resultCode, data);
                    break;
                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        private void SetupControls(View v)
        {
            spiItemType = v.FindViewById<Spinner>(Resource.Id.spiItemType);
            // serItem is declared in SearchFragmentBase and is assigned here together with the
            // other views.
            serItem = v.FindViewById<SearchItem>(Resource.Id.serItem);
            txtText = v.FindViewById<EditText>(Resource.Id.txtText);
            btnMinus = v.FindViewById<Button>(Resource.Id.btnMinus);
            txtQuantity = v.FindViewById<EditText>(Resource.Id.txtQuantity);
            btnPlus = v.FindViewById<Button>(Resource.Id.btnPlus);
            chkRecharge = v.FindViewById<CheckBox>(Resource.Id.chkRecharge);
            chkBackOrder = v.FindViewById<CheckBox>(Resource.Id.chkBackOrder);
            btnSave = v.FindViewById<Button>(Resource.Id.btnSave);
            labItem = v.FindViewById<TextView>(Resource.Id.labItem);

            spiItemType.ItemSelected += spiItemType_ItemSelected;
            btnMinus.Click += btnMinus_Click;
            btnPlus.Click += btnPlus_Click;
            btnSave.Click += btnSave_Click;
            chkRecharge.CheckedChange += chkChanged_RechargeOnCheckedChange;

            layPartRequest = v.FindViewById<LinearLayout>(Resource.Id.layPartRequest);
            txtPartNumber = v.FindViewById<EditText>(Resource.Id.txtPartNumber);
            txtAfterMarketPartNumber = v.FindViewById<EditText>(Resource.Id.txtAfterMarketPartNumber);
            txtSupplier = v.FindViewById<EditText>(Resource.Id.txtSupplier);
            txtReason = v.FindViewById<EditText>(Resource.Id.txtReason);
            txtDescription = v.FindViewById<EditText>(Resource.Id.txtDescription);
            txtPrice = v.FindViewById<EditText>(Resource.Id.txtPrice);

            // The back-order box is never enabled in this class. It only displays state.BackOrder
            // for searched items.
            chkBackOrder.Enabled = false;
        }
        /// <summary>
        /// Shows a warning, without blocking, when recharge is ticked in a corporate session whose
        /// options have CompleteWorkshopJob set. Unticking shows nothing.
        /// </summary>
        private void chkChanged_RechargeOnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {

            if (e.IsChecked && Session.IsCorporate && Session.MobileSystemOptions.CompleteWorkshopJob)
            {
                string msg = Resources.GetString(Resource.String.QuestionRechargeCompleteJob);
                DialogHelper.ShowWarning(Activity, string.Empty, msg);
            }
        }

        private void btnPlus_Click(object sender, EventArgs e)
        {
            ChangeQuantity(1);
        }

        private void btnMinus_Click(object sender, EventArgs e)
        {
            ChangeQuantity(-1);
        }

        /// <summary>
        /// Accepts a comma as the decimal separator by replacing it with a dot and parsing with the
        /// invariant culture, so "2,5" gives 2.5. Text it cannot parse throws, which is why callers
        /// check it with TryParse first.
        /// </summary>
        private double ConvertToDouble(string input)
        {
            return Convert.ToDouble(input.Replace(",", "."), 
                CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Adds change to the shown quantity but keeps it above zero. For example, "3" with -1
        /// becomes "2", while "1" with -1 would give 0, so the text stays "1". Text that fails
        /// TryParse is left unchanged.
        /// </summary>
        private void ChangeQuantity(double change)
        {
            double i;

            if (double.TryParse(txtQuantity.Text, out i))
            {
                i = ConvertToDouble(txtQuantity.Text);
                i = i + change;
                if (i > 0)
                {
                    txtQuantity.Text = i.ToString();
                }
            }
        }

        /// <summary>
        /// The selected position itself is passed as the item type, the same values as
        /// ItemTypeCustom and ItemTypePartRequest.
        /// </summary>
        private void spiItemType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            controller.SetItemType(spiItemType.SelectedItemPosition);
        }

        /// <summary>
        /// Writes the form into the state first so ValidateSave checks what is on screen. A
        /// non-empty message is shown as a toast and stops the save.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            UpdateState();

            var message = controller.ValidateSave();
            if (!string.IsNullOrEmpty(message))
            {
                Toast.MakeText(Activity, message, ToastLength.Short).Show();
                return;
            }

            // The first save attempt never overrides shortages. Only a yes to the activity's
            // override question calls SaveItem(true).
            var taskFragment = TaskFragment.GetFragment<AddItemTaskFragment>(FragmentManager, AddItemTaskFragment.FragmentTag);

            taskFragment.SaveItem(false);
        }

        /// <summary>
        /// Activity is null once the fragment is detached, and then the event is ignored. Otherwise
        /// the redraw is posted to the UI thread.
        /// </summary>
        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(RefreshState);
            }
        }

        private void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(()=>StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e));
            }
        }

        /// <summary>
        /// Redraws every view from the controller state. The type branch chooses which controls are
        /// visible. Part request fields are filled in every branch, but their layout is shown only
        /// for part requests.
        /// </summary>
        private void RefreshState()
        {
            AddItemFormState state = controller.State;

            spiItemType.SetSelection(state.ItemType, false);

            if (state.ItemType == ItemTypeCustom)
            {
                labItem.Visibility = ViewStates.Visible;
                serItem.Text = string.Empty;
                serItem.Visibility = ViewStates.Gone;
                txtText.Text = state.ItemDesc;
                txtText.Visibility = ViewStates.Visible;
                chkBackOrder.Checked = false;
                chkBackOrder.Visibility = ViewStates.Gone;
                layPartRequest.Visibility = ViewStates.Gone;
                PopulateScreenForPartRequest();
            }
            else if (state.ItemType == ItemTypePartRequest)
            {
                serItem.Text = string.Empty;
                serItem.Visibility = ViewStates.Gone;
                txtText.Text = string.Empty;
                txtText.Visibility = ViewStates.Gone;
                chkBackOrder.Checked = false;
                chkBackOrder.Visibility = ViewStates.Gone;
                layPartRequest.Visibility = ViewStates.Visible;
                labItem.Visibility = ViewStates.Gone;
                PopulateScreenForPartRequest();
            }
            else
            {
                serItem.Text = state.ItemNo;
                serItem.Visibility = ViewStates.Visible;
                txtText.Text = string.Empty;
                txtText.Visibility = ViewStates.Gone;
                chkBackOrder.Checked = state.BackOrder;
                layPartRequest.Visibility = ViewStates.Gone;
                chkBackOrder.Visibility = ViewStates.Visible;
                labItem.Visibility = ViewStates.Visible;
                PopulateScreenForPartRequest();
            }

            txtQuantity.Text = state.Quantity;
            chkRecharge.Checked = state.Recharge;

            // Traced enabling rules: in the Default state, recharge and save are enabled, quantity
            // is enabled unless UniqueItem is set, and type and item are locked. In any other
            // state, type and item are unlocked, while recharge, quantity and save stay enabled
            // only for part requests (set just below) or custom items. So a searched item outside
            // Default can be picked but not saved.
            var pickingEnabled = false;
            var generalEnabled = false;
            var quantityEnabled = false;

            if (state.ItemType == ItemTypePartRequest)
            {
                generalEnabled = true;
                quantityEnabled = true;
            }
            if (controller.State.State == AddItemFormState.StateEnum.Default)
            {
                generalEnabled = true;
                quantityEnabled = !controller.State.UniqueItem;
            }
            else
            {
                pickingEnabled = true;
                if (controller.State.ItemType == ItemTypeCustom)
                {
                    generalEnabled = true;
                    quantityEnabled = true;
                }
            }

            spiItemType.Enabled = pickingEnabled;
            serItem.Enabled = pickingEnabled;
            txtText.Enabled = pickingEnabled;
            btnMinus.Enabled = quantityEnabled;
            txtQuantity.Enabled = quantityEnabled;
            btnPlus.Enabled = quantityEnabled;
            chkRecharge.Enabled = generalEnabled;
            btnSave.Enabled = generalEnabled;
            // Applied last so it overrides the back-order visibility set for searched items above.
            if (!Session.MobileSystemOptions.PORequest 
                || controller.FromCreation)
            {
                chkBackOrder.Checked = false;
                chkBackOrder.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Fills the part request fields from the state. It runs for every type, so the hidden
        /// fields still hold the state's values.
        /// </summary>
        private void PopulateScreenForPartRequest()
        {
            AddItemFormState state = controller.State;

            txtPartNumber.Text = state.PartNumber;
            txtAfterMarketPartNumber.Text = state.AfterMarketPartNumber;
            txtSupplier.Text = state.Supplier;
            txtReason.Text = state.Reason;
            txtDescription.Text = state.Description;
            txtPrice.Text = state.Price;
        }

        /// <summary>
        /// Copies the type into the state, then only the fields of that type (text, part request
        /// fields or item number), then quantity and recharge for every type. Fields of other types
        /// keep what the state already held.
        /// </summary>
        private void UpdateState()
        {
            controller.State.ItemType = spiItemType.SelectedItemPosition;
            if (controller.State.ItemType == ItemTypeCustom)
            {
                controller.State.ItemDesc = txtText.Text;
            }
            else if (controller.State.ItemType == ItemTypePartRequest)
            {
                controller.State.PartNumber = txtPartNumber.Text;
                controller.State.AfterMarketPartNumber = txtAfterMarketPartNumber.Text;
                controller.State.Supplier = txtSupplier.Text;
                controller.State.Reason = txtReason.Text;
                controller.State.Description = txtDescription.Text;
                controller.State.Price = txtPrice.Text;
            }
            else
            {
                controller.State.ItemNo = serItem.Text;
            }
            controller.State.Quantity = txtQuantity.Text;
            controller.State.Recharge = chkRecharge.Checked;
        }

        /// <summary>
        /// Builds the type spinner from the controller's list; list positions become the ItemType
        /// values.
        /// </summary>
        private ISpinnerAdapter GetSpinnerAdapter()
        {
            string[] items = controller.GetTypeList().ToArray();
            var adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, items);
            adapter.SetDropDownViewResource(
                Android.Resource.Layout.SimpleSpinnerDropDownItem);
            return adapter;
        }

        /// <summary>
        /// Only a successful search is used. Its item number, read from the "Result" extra, is
        /// passed to the search control's Search.
        /// </summary>
        private void HandleAdvancedSearchResult(Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                string itemNo = data.GetStringExtra("Result");
                serItem.Search(itemNo, true);
            }
        }
    }
}
