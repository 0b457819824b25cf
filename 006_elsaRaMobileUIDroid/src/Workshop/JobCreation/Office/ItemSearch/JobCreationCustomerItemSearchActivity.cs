/*
 * Item search that only allows searching once a customer has been chosen. The customer can come
 * from the customer search screen, which is started for a result, or from the controller's
 * CustomerFound event. Either path fills the code and name fields and sets
 * controller.CustomerLoaded. SetUpControlAccess then enables search, barcode scan and the
 * create-stock button only while that flag is true. Any edit to the customer code clears the flag
 * again. OnActivityResult handles request code 1 here and passes every other code to the base
 * class, which handles the barcode scan.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office;
using elsaRa.Mobile.UI.Droid.Barcode;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.JobCreation;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.ItemSearch.StockCreation;
using System;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.ItemSearch
{
    [Activity(Label = "@string/JobCreationItemSearchActivity", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class JobCreationCustomerItemSearchActivity : JobCreationItemSearchActivityBase<CustomerItemSearchController>
    {
        /// <summary>
        /// Request code for CustomerSearchActivity; OnActivityResult matches on it to tell a
        /// customer result from a barcode result.
        /// </summary>
        private const int CustomerSearchRequestCode = 1;
        private const int StockBarcodeSearchRequestCode = 2;

        private EditText txtCustomerCode;
        private TextView lblCustomerName;
        private ImageButton btnCustomerSearch;
        private LinearLayout layCreateCustomerStock;
        private BarcodeButton btnBarcode;
        private Button btnCreate;

        public Button Create => this.btnCreate ?? (this.btnCreate = this.FindViewById<Button>(Resource.Id.btnCreateCustomerStockItem));

        protected override CustomerItemSearchController GetController()
        {
            // TriggerCustomerSearch is passed in as a callback. When it is invoked, it opens the
            // customer search screen.
            return new CustomerItemSearchController(Session, TriggerCustomerSearch);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The handler is removed again in OnDestroy, so the controller does not keep calling
            // into a destroyed activity.
            this.controller.CustomerFound += this.Controller_CustomerFound;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == CustomerSearchRequestCode)
            {
                // If the user backs out of the customer search, nothing changes.
                if (resultCode != Result.Ok)
                {
                    return;
                }
                // If either extra is missing, an ArgumentNullException is thrown instead of
                // loading a half-filled customer.
                string customerCode = data.GetStringExtra(CustomerSearchActivity.CodeKey) ?? throw new ArgumentNullException("Code");
                string customerName = data.GetStringExtra(CustomerSearchActivity.NameKey) ?? throw new ArgumentNullException("Name");
                this.controller.HandleCustomerSearchResult(customerCode, customerName);
            }
            else
            {
                // Request code 2, the barcode scan, reaches the base class here.
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            this.controller.CustomerFound -= this.Controller_CustomerFound;
        }

        protected override void SetView()
        {
            this.SetContentView(Resource.Layout.workshop_job_creation_customer_item_search);
        }

        protected override void SetupControls()
        {
            base.SetupControls();

            this.btnBarcode = FindViewById<BarcodeButton>(Resource.Id.btnBarcode);

            this.txtCustomerCode = FindViewById<EditText>(Resource.Id.txtCustomerCode);
            this.txtCustomerCode.AfterTextChanged += this.TxtCustomerCode_AfterTextChanged;
            this.lblCustomerName = FindViewById<TextView>(Resource.Id.lblCustomerName);
            this.lblCustomerName.Text = string.Empty;

            this.btnCustomerSearch = FindViewById<ImageButton>(Resource.Id.btnCustomerSearch);
            this.btnCustomerSearch.Click += (sender, e) =>
            {
                string customerCode = txtCustomerCode.Text;
                // Clearing the code fires AfterTextChanged, which resets CustomerLoaded and
                // disables the controls until a customer is found again.
                this.txtCustomerCode.Text = string.Empty;
                this.lblCustomerName.Text = string.Empty;
                this.controller.CustomerSearch(customerCode);
            };

            this.layCreateCustomerStock = FindViewById<LinearLayout>(Resource.Id.layCreateCustomerStock);

            // The whole create-stock row is hidden when the system options do not allow customer
            // stock creation.
            if (!Session.MobileSystemOptions.AllowCustomerStockCreation)
            {
                this.layCreateCustomerStock.Visibility = ViewStates.Gone;
            }

            this.Create.Click += (sender, e) =>
            {
                // The new screen gets the controller's current customer code and name. Finish
                // removes this search from the back stack.
                var intent = new Intent(this, typeof(CustomerStockItemCreationActivity));
                intent.PutExtra(CustomerStockItemCreationActivity.CodeKey, controller.CustomerCode);
                intent.PutExtra(CustomerStockItemCreationActivity.NameKey, controller.CustomerName);
                this.StartActivity(intent);
                this.Finish();
            };

            SetUpControlAccess();
        }

        /// <summary>
        /// Any edit to the code means the loaded customer may no longer match, so the flag is reset
        /// and the controls are disabled.
        /// </summary>
        private void TxtCustomerCode_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            controller.CustomerLoaded = false;
            SetUpControlAccess();
        }

        private void Controller_CustomerFound(object sender, System.EventArgs e)
        {
            this.txtCustomerCode.Text = controller.CustomerCode;
            this.lblCustomerName.Text = controller.CustomerName;
            // This must come after the text assignment above. Setting the text fires
            // AfterTextChanged, which sets the flag to false; without this line the controls would
            // stay disabled.
            controller.CustomerLoaded = true;
            SetUpControlAccess();
        }

        protected void TriggerCustomerSearch(string searchText)
        {
            var intent = new Intent(this, typeof(CustomerSearchActivity));
            intent.PutExtra(SearchTextKey, searchText);
            this.StartActivityForResult(intent, CustomerSearchRequestCode);
        }

        /// <summary>
        /// Create also checks its own Visibility, so it stays disabled when it is not shown as
        /// Visible, even with a customer loaded.
        /// </summary>
        private void SetUpControlAccess()
        {
            btnSearch.Enabled = controller.CustomerLoaded;
            btnBarcode.Enabled = controller.CustomerLoaded;
            Create.Enabled = Create.Visibility == ViewStates.Visible && controller.CustomerLoaded;
        }
    }
}
