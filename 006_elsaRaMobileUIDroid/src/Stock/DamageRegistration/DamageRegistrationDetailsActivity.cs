/*
 * Lets the user pick a stock item and register a damage charge against it through a
 * DamageRegistrationDetailsController. Without an item number in the intent no controller is built
 * and only the item entry is shown; StartForItem looks the item up on the server and reopens this
 * activity with its number. With an item, CreateBindings ties the view properties to the
 * controller and wires up the buttons. The controller calls the three trigger methods to open a
 * search screen, and OnActivityResult feeds the chosen value back by request code. Saving goes
 * through SaveDamageConfirmation, then SaveDamage, then ShowMessage on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Stock.DamageRegistration;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.PhotoCapture;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;
using GalaSoft.MvvmLight.Helpers;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.Stock.DamageRegistration
{
    /// <summary>
    /// Registers a damage charge against the item named by ItemNoKey: account, contract, damage
    /// code, quantity, memos and photos. Account, contract and code are looked up as they are
    /// typed; more than one match opens the matching search screen. Saving sends the charge.
    /// </summary>
    [Activity(Label = "@string/DamageRegistration", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    class DamageRegistrationDetailsActivity : SimpleTypedActivityBase<DamageRegistrationDetailsController>
    {
        public const string ItemNoKey = "itemNoKey";
        public const string damageKey = "damageKey";

        /// <summary>
        /// The request codes tell OnActivityResult which search screen answered.
        /// </summary>
        const int AccountSearchRequestCode = 1;
        const int ContractSearchRequestCode = 2;
        const int DamageCodeSearchRequestCode = 3;

        /// <summary>
        /// Held in a field so the bindings stay referenced for as long as the activity lives.
        /// </summary>
        protected List<Binding> bindings = new List<Binding>();

        private TextView txtItemDetails;
        private EditText txtCustomerCode;
        private TextView txtCustomerName;
        private EditText txtContractNumber;
        private Button btnContractSearch;
        private Button btnAccountSearch;
        private EditText txtDamageCode;
        private TextView txtDamageName;
        private Button btnDamageCodeSearch;
        private Button btnMinus;
        private EditText txtQuantity;
        private Button btnPlus;
        private EditText txtMemo;
        private EditText txtInternalMemo;
        private Button btnPhotos;
        private Button btnSave;

        /// <summary>
        /// Each view property looks up its view on first use and caches it in the matching field.
        /// </summary>
        public TextView ItemDetails => txtItemDetails ?? (txtItemDetails = FindViewById<TextView>(Resource.Id.txtItemDetails));
        public EditText CustomerCode => txtCustomerCode ?? (txtCustomerCode = FindViewById<EditText>(Resource.Id.txtCustomerCode));
        public TextView CustomerName => txtCustomerName ?? (txtCustomerName = FindViewById<TextView>(Resource.Id.txtCustomerName));
        public EditText ContractNumber => txtContractNumber ?? (txtContractNumber = FindViewById<EditText>(Resource.Id.txtContractNumber));
        public Button ContractSearch => btnContractSearch ?? (btnContractSearch = FindViewById<Button>(Resource.Id.btnContractSearch));
        public Button AccountSearch => btnAccountSearch ?? (btnAccountSearch = FindViewById<Button>(Resource.Id.btnAccountSearch));
        public EditText DamageCode => txtDamageCode ?? (txtDamageCode = FindViewById<EditText>(Resource.Id.txtDamageCode));
        public TextView DamageName => txtDamageName ?? (txtDamageName = FindViewById<TextView>(Resource.Id.txtDamageName));
        public Button DamageCodeSearch => btnDamageCodeSearch ?? (btnDamageCodeSearch = FindViewById<Button>(Resource.Id.btnDamageCodeSearch));
        public Button Minus => btnMinus ?? (btnMinus = FindViewById<Button>(Resource.Id.btnMinus));
        public EditText Quantity => txtQuantity ?? (txtQuantity = FindViewById<EditText>(Resource.Id.txtQuantity));
        public Button Plus => btnPlus ?? (btnPlus = FindViewById<Button>(Resource.Id.btnPlus));
        public EditText Memo => txtMemo ?? (txtMemo = FindViewById<EditText>(Resource.Id.txtMemo));
        public EditText InternalMemo => txtInternalMemo ?? (txtInternalMemo = FindViewById<EditText>(Resource.Id.txtInternalMemo));
        public Button Photos => btnPhotos ?? (btnPhotos = FindViewById<Button>(Resource.Id.btnPhotos));
        public Button Save => btnSave ?? (btnSave = FindViewById<Button>(Resource.Id.btnSave));

        protected override string TaskFragmentTag => "DamageRegistrationDetailsActivity";

        protected override DamageRegistrationDetailsController BuildNewController()
        {
            var itemNo = Intent.GetStringExtra(ItemNoKey);
            // Opened from the menu there is no item yet: the screen asks for it first.
            if (itemNo == null)
            {
                return null;
            }
            // The three trigger methods are handed to the controller as callbacks, to be called
            // with the typed text when a search screen is needed.
            return new DamageRegistrationDetailsController(Session, AccountSearchTrigger, itemNo, ContractSelectionTrigger, DamageCodeSelectionTrigger, new ImageLoader(Session, this));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.damage_registration_details);
            ActionBar?.SetDisplayHomeAsUpEnabled(true);

            // controller is whatever base.OnCreate left, which is null when no item number came
            // in. In that case only the item-number row is visible and no bindings are made, since
            // they would read a null controller.
            bool hasItem = controller != null;
            FindViewById<LinearLayout>(Resource.Id.layItemNo).Visibility = hasItem ? ViewStates.Gone : ViewStates.Visible;
            FindViewById<LinearLayout>(Resource.Id.layDetails).Visibility = hasItem ? ViewStates.Visible : ViewStates.Gone;
            if (hasItem)
            {
                CreateBindings();
            }
            else
            {
                // The typed number is trimmed; a null or empty entry makes StartForItem do
                // nothing.
                FindViewById<Button>(Resource.Id.btnItemNo).Click += (sender, e) => StartForItem(FindViewById<EditText>(Resource.Id.txtItemNo).Text?.Trim());
            }
        }

        /// <summary>
        /// Opens this screen again for the typed item once the server finds it; the item found is
        /// kept for its description.
        /// </summary>
        private void StartForItem(string itemNo)
        {
            // An empty number means no server call and no message.
            if (string.IsNullOrEmpty(itemNo))
            {
                return;
            }
            // The lookup uses the user's language, the session depot and the multiple-barcode
            // option.
            var result = Session.ExecuteTransaction(TransactionType.SearchForStockItemsForDamageAdmin, new DamageRegistrationStockSearchParameters
            {
                LangId = Session.Userlicence.LanguageId,
                Depot = Session.Depot,
                ItemNumber = itemNo,
                IsMultipleBarcodeOptionOn = Session.SystemOptions.MultipleBarcodes
            });
            // A failed call, an empty list or a null result all lead to the not-found warning;
            // when several items match, only the first is used.
            var item = result.Success ? JsonConvert.DeserializeObject<List<DamageRegistrationStockResult>>(result.DataString)?.FirstOrDefault() : null;
            if (item == null)
            {
                DialogHelper.ShowWarning(this, Title, Mobile.Common.Resources.Strings.ItemNotFound);
                return;
            }
            Session.DBData.FlushSingle(item);
            // Restarts this same activity type with the found number and finishes the current one,
            // so the new instance's BuildNewController gets an item number and builds a
            // controller.
            var intent = new Intent(this, GetType());
            intent.PutExtra(ItemNoKey, item.ItemNo);
            StartActivity(intent);
            Finish();
        }

        protected void CreateBindings()
        {
            // OneWay bindings only push controller values into the view, for labels and state; the
            // TwoWay ones also write typed text back into the controller.
            bindings.Add(this.SetBinding(() => controller.ItemDetails, () => ItemDetails.Text, BindingMode.OneWay));
            bindings.Add(this.SetBinding(() => controller.AccountNumber, () => CustomerCode.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.AccountName, () => CustomerName.Text, BindingMode.OneWay));
            bindings.Add(this.SetBinding(() => controller.ContractNumber, () => ContractNumber.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.DamageCode, () => DamageCode.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.DamageName, () => DamageName.Text, BindingMode.OneWay));
            bindings.Add(this.SetBinding(() => controller.Memo, () => Memo.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.InternalMemo, () => InternalMemo.Text, BindingMode.TwoWay));
            // Quantity is one-way: the plus and minus buttons change it, and typing in the field
            // does not reach the controller. The value is shown through ToString.
            bindings.Add(this.SetBinding(() => controller.Quantity, () => Quantity.Text, BindingMode.OneWay)
                .ConvertSourceToTarget(a => a.ToString()));
            bindings.Add(this.SetBinding(() => controller.MinusEnabled, () => Minus.Enabled, BindingMode.OneWay));
            // One controller flag enables or disables both the account code field and its search
            // button.
            bindings.Add(this.SetBinding(() => controller.EnableAccountSearchControls, () => CustomerCode.Enabled, BindingMode.OneWay));
            bindings.Add(this.SetBinding(() => controller.EnableAccountSearchControls, () => AccountSearch.Enabled, BindingMode.OneWay));

            // What the user types counts only once its search has found it.
            CustomerCode.TextChanged += (sender, e) => controller.IsAccountValid = false;
            ContractNumber.TextChanged += (sender, e) => controller.IsContractValid = false;
            DamageCode.TextChanged += (sender, e) => controller.IsDamageCodeValid = false;

            AccountSearch.Click += (sender, e) => controller.AccountSearch();
            ContractSearch.Click += (sender, e) => controller.ContractSearch();
            DamageCodeSearch.Click += (sender, e) => controller.DamageCodeSearch();
            // Plus and Minus only ask the controller to change Quantity; the one-way binding above
            // then shows the new value.
            Plus.Click += (sender, e) => controller.IncrementQuantity();
            Minus.Click += (sender, e) => controller.DecrementQuantity();
            Photos.Click += (sender, e) => CapturePhotos();
            // Save runs the confirmation step first rather than saving directly.
            Save.Click += SaveDamageConfirmation;
        }

        /// <summary>
        /// Passed to the controller as a callback rather than used by a button; the chosen customer
        /// code and name come back under AccountSearchRequestCode.
        /// </summary>
        protected void AccountSearchTrigger(string searchText)
        {
            var intent = new Intent(this, typeof(CustomerSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, AccountSearchRequestCode);
        }

        protected void ContractSelectionTrigger(string searchText)
        {
            var intent = new Intent(this, typeof(ContractSearchActivity));
            intent.PutExtra("SearchText", searchText);
            // Besides the typed text, the contract search is given the item and the current
            // account, and its result can carry an account back, which OnActivityResult applies
            // together with the contract.
            intent.PutExtra(ContractSearchActivity.itemNoKey, controller.ItemNo);
            intent.PutExtra(ContractSearchActivity.acctNoKey, controller.AccountNumber);
            StartActivityForResult(intent, ContractSearchRequestCode);
        }

        /// <summary>
        /// Same pattern for damage codes, whose code and name come back under
        /// DamageCodeSearchRequestCode.
        /// </summary>
        protected void DamageCodeSelectionTrigger(string searchText)
        {
            var intent = new Intent(this, typeof(DamageCodeSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, DamageCodeSearchRequestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only Ok results with one of the three request codes are handled here, each returning
            // early; anything else goes to the base class.
            if (resultCode == Result.Ok)
            {
                switch (requestCode)
                {
                    case AccountSearchRequestCode:
                        controller.UpdateAccountDetails(data.GetStringExtra(CustomerSearchActivity.CodeKey), data.GetStringExtra(CustomerSearchActivity.NameKey));
                        return;
                    case ContractSearchRequestCode:
                        // A missing account number or name in the result becomes an empty string
                        // before it reaches the controller.
                        controller.UpdateContractDetails(data.GetStringExtra(ContractSearchActivity.contractKey),
                            data.GetStringExtra(ContractSearchActivity.acctNoKey) ?? string.Empty,
                            data.GetStringExtra(ContractSearchActivity.acctNameKay) ?? string.Empty);
                        return;
                    case DamageCodeSearchRequestCode:
                        controller.UpdateDamageCodeDetails(data.GetStringExtra(DamageCodeSearchActivity.damageCodeKey), data.GetStringExtra(DamageCodeSearchActivity.damageNameKey));
                        return;
                }
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void CapturePhotos()
        {
            // Photos are kept under the controller's key, which BuildParameters reads them by.
            var intent = new Intent(this, typeof(GalleryActivity));
            intent.PutExtra(GalleryActivity.ParentKeyKey, controller.Key);
            intent.PutExtra("Title", Resources.GetString(Resource.String.btn_damage_image));
            StartActivity(intent);
        }

        protected virtual void SaveDamageConfirmation(object sender, EventArgs e)
        {
            // A damage without code and name is a miscellaneous damage; the user confirms it.
            if (string.IsNullOrWhiteSpace(controller.DamageCode) && string.IsNullOrWhiteSpace(controller.DamageName))
            {
                ShowYesNoDamageCodeMissing();
                return;
            }
            SaveDamage();
        }

        protected void ShowYesNoDamageCodeMissing()
        {
            // Yes saves and runs the same validation as any other save; No leaves the form as it
            // is.
            DialogHelper.ShowYesNo(this, Resources.GetString(Resource.String.Warning), Resources.GetString(Resource.String.DamageCodeMissingQuestion),
                () => SaveDamage(), () => { });
        }

        protected virtual void SaveDamage()
        {
            // Only Success saves, shows the saved toast and closes the screen; any other result
            // shows its message and keeps the form open.
            var validationResult = controller.ValidateBeforeSave();
            if (validationResult == DamageRegistrationDetailsController.ValidationResult.Success)
            {
                // Save is called before Finish, so the screen closes only after the controller has
                // been asked to save.
                controller.Save();
                Toast.MakeText(this, Resource.String.DamageSaved, ToastLength.Short).Show();
                Finish();
                return;
            }

            ShowMessage(validationResult);
        }

        protected void ShowMessage(DamageRegistrationDetailsController.ValidationResult validationResult)
        {
            int message;
            // Each failure maps to one Android string shown under the Warning title; for example,
            // QuantityCannotBe0 shows the zero-quantity text.
            switch (validationResult)
            {
                case DamageRegistrationDetailsController.ValidationResult.InvalidAccount:
                    message = Resource.String.DamageInvalidAccount;
                    break;
                case DamageRegistrationDetailsController.ValidationResult.InvalidContract:
                    message = Resource.String.DamageInvalidContract;
                    break;
                case DamageRegistrationDetailsController.ValidationResult.InvalidDamageCode:
                    message = Resource.String.DamageInvalidCode;
                    break;
                case DamageRegistrationDetailsController.ValidationResult.MustAddDamageCode:
                    message = Resource.String.DamageMustAddCode;
                    break;
                case DamageRegistrationDetailsController.ValidationResult.QuantityCannotBe0:
                    message = Resource.String.DamageQuantityZero;
                    break;
                // This result takes its text from the shared strings instead of an Android
                // resource and shows its own dialog, so it returns before the common call below.
                case DamageRegistrationDetailsController.ValidationResult.QuantityCannotBeGreaterThanDamaged:
                    DialogHelper.ShowMessage(this, Resources.GetString(Resource.String.Warning), Mobile.Common.Resources.Strings.QuantityHigherThanDamaged);
                    return;
                // Any other result shows the damage code or memo text.
                default:
                    message = Resource.String.DamageCodeOrMemo;
                    break;
            }
            DialogHelper.ShowMessage(this, Resources.GetString(Resource.String.Warning), Resources.GetString(message));
        }
    }
}
