/*
 * Runs the workshop job-creation screen. OnCreate loads the layout and then binds controller
 * properties to the widgets, many of them two-way, and wires the buttons to controller actions.
 * BuildNewController picks the controller type from the launching intent and hands it five trigger
 * callbacks. Each trigger starts a search or selection activity under its own request code.
 * OnActivityResult routes on that code and pushes the returned extras back into the controller.
 * The Binding objects are held in a list field so they stay reachable for as long as the activity
 * lives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.JobCreationControllers;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.JobCreation
{
    /// <summary>
    /// The widget properties and the controller used below are not declared here, so they come from
    /// the base class; the label comes from a string resource.
    /// </summary>
    [Activity(Label = "@string/WorkshopJobCreation")]
    internal class JobCreationActivity : JobCreationActivityControlsBase
    {
        /// <summary>
        /// These are intent extra keys that BuildNewController reads. When StockItemKey is present,
        /// a job is built for that stock item; otherwise the value under CreatedStockItemKey is
        /// used.
        /// </summary>
        public const string StockItemKey = "StockItemKey";
        public const string CreatedStockItemKey = "CreatedStockItemKey";

        /// <summary>
        /// Holds every binding created in CreateBindings and its helpers so they remain referenced
        /// until OnDestroy clears the list.
        /// </summary>
        private List<Binding> bindings = new List<Binding>();

        /// <summary>
        /// Each trigger launches its activity with one of these codes, and OnActivityResult
        /// switches on it. JobCompletionRequestCode has no case there, so its results go straight
        /// to the base handler.
        /// </summary>
        private const int AccountSearchRequestCode = 1;
        private const int ContractSelectionRequestCode = 2;
        private const int JobCompletionRequestCode = 3;
        private const int TestSelectionRequestCode = 4;
        private const int TemplateSelectionRequestCode = 5;
        protected override string TaskFragmentTag => "JobCreationActivity";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be set before CreateBindings, because the bindings and click
            // handlers use the widgets it inflates.
            SetContentView(Resource.Layout.JobCreation);

            CreateBindings();

            UpdateLocation = true;
            // This subscription is undone in OnDestroy.
            controller.NoServicePeriodsFound += controller_NoServicePeriodsFound;
        }

        /// <summary>
        /// Each case acts only on Result.Ok and then returns. Cancelled results, and request codes
        /// with no case, fall through to the base implementation.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case AccountSearchRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        // Code and name are required, and a missing one throws. The email may be
                        // null. NameKey is read twice, so name and customerName receive the same
                        // value.
                        var code = data.GetStringExtra("CodeKey") ?? throw new ArgumentNullException("Code");
                        var name = data.GetStringExtra("NameKey") ?? throw new ArgumentNullException("NameKey");
                        var customerEmail = data.GetStringExtra("CustomerEmailKey");

                        var customerName = data.GetStringExtra("NameKey");
                        controller.UpdateAccountDetails(code, name, customerEmail, customerName);
                        return;
                    }

                    break;

                case ContractSelectionRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        // The selected contract comes back as a string, and the controller parses
                        // or handles it.
                        var contract = data.GetStringExtra("SelectedContractKey") ?? throw new ArgumentNullException("contract");

                        controller.HandleContractSearchResult(contract);
                        return;
                    }

                    break;

                case TestSelectionRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        var serializedTest = data.GetStringExtra("SerializedTestKey") ?? throw new ArgumentNullException("serializedTest");
                        // The test arrives as JSON and is deserialized back into a
                        // TestCodeSearchResult before it reaches the controller.
                        var selectedTest = JsonConvert.DeserializeObject<TestCodeSearchResult>(serializedTest);

                        controller.UpdateTestCode(selectedTest);
                        return;
                    }

                    break;

                case TemplateSelectionRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        var testCode = data.GetStringExtra("SerializedTemplateKey") ?? throw new ArgumentNullException("testCode");
                        var template = JsonConvert.DeserializeObject<WorkshopTemplate>(testCode);
                        // SelectedTemplate is assigned before HandleTemplateUpdateOnActivityResult
                        // runs, and the search box is then set to the chosen template's code.
                        controller.SelectedTemplate = template;
                        controller.HandleTemplateUpdateOnActivityResult();
                        controller.TemplateSearchText = template.TemplateCode;

                        return;
                    }

                    break;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnDestroy()
        {
            // Dropping the list releases the bindings.
            bindings = null;

            // Removing the handler stops the controller from keeping this activity reachable
            // through the event or showing a dialog on it after destruction.
            controller.NoServicePeriodsFound -= controller_NoServicePeriodsFound;

            base.OnDestroy();
        }

        /// <summary>
        /// The presence of the StockItemKey extra chooses the controller. With it, a
        /// JobCreationController is built for that stock item. Without it, a
        /// StockCreationJobController is built from CreatedStockItemKey, which may itself be null.
        /// Both controllers get a new LocationAddressService and the same five trigger callbacks,
        /// and both are initialised before they are returned.
        /// </summary>
        protected override JobCreationControllerBase BuildNewController()
        {
            var stockItemNo = Intent.GetStringExtra(StockItemKey);

            JobCreationControllerBase controllerBase;

            if (stockItemNo != null)
            {
                controllerBase = new JobCreationController(
                    Session,
                    stockItemNo,
                    new LocationAddressService(),
                    AccountSearchTrigger,
                    ContractSelectionTrigger,
                    JobCompletionTrigger,
                    TestSelectionTrigger,
                    TemplateSelectionTrigger);
            }
            else
            {
                var createdStockItemNo = Intent.GetStringExtra(CreatedStockItemKey);

                controllerBase = new StockCreationJobController(
                    Session,
                    createdStockItemNo,
                    new LocationAddressService(),
                    AccountSearchTrigger,
                    ContractSelectionTrigger,
                    JobCompletionTrigger,
                    TestSelectionTrigger,
                    TemplateSelectionTrigger);
            }

            controllerBase.Initialise();

            return controllerBase;
        }

        /// <summary>
        /// This runs once from OnCreate. Plus shares QuantityEnabled with the quantity box, while
        /// Minus has its own MinusEnabled flag, so the controller can disable decrementing
        /// independently of editing.
        /// </summary>
        private void CreateBindings()
        {
            bindings.Add(this.SetBinding(() => controller.ItemDetails, () => ItemDetails.Text));

            bindings.Add(this.SetBinding(() => controller.Quantity, () => Quantity.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.QuantityEnabled, () => Quantity.Enabled));
            bindings.Add(this.SetBinding(() => controller.QuantityEnabled, () => Plus.Enabled));
            bindings.Add(this.SetBinding(() => controller.MinusEnabled, () => Minus.Enabled));

            Plus.Click += (sender, args) => controller.IncrementQuantity();
            Minus.Click += (sender, args) => controller.DecrementQuantity();

            // The template, type and service-period controls are set up here because they need
            // adapters or option checks rather than plain property bindings.
            SetUpTemplateControls();

            SetUpTypesSpinner();

            SetUpServicePeriodSpinner();

            bindings.Add(this.SetBinding(() => controller.TestCode, () => TestCode.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.TestName, () => TestName.Text));

            TestSearch.Click += (sender, args) => controller.TestSearch();

            bindings.Add(this.SetBinding(() => controller.AccountNumber, () => CustomerCode.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.AccountName, () => CustomerName.Text));

            AccountSearch.Click += (sender, args) => controller.AccountSearch();

            bindings.Add(this.SetBinding(() => controller.ContractNumber, () => ContractNumber.Text));

            ContractSearch.Click += (sender, args) => controller.ContractSearch();

            bindings.Add(this.SetBinding(() => controller.JobDescription, () => Description.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.DeliveryContact, () => ContactName.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.DeliveryPhone, () => Telephone.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.DelName, () => DelName.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.DelAddress1, () => Address1.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.DelAddress2, () => Address2.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.DelAddress3, () => Address3.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.DelAddress4, () => Address4.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.PostCode, () => PostCode.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.TheirRef, () => TxtTheirRef.Text, BindingMode.TwoWay));

            // Confirmation is asked for only when at least one address field already holds text.
            // An empty address is filled from the device location straight away.
            SetAddress.Click += (sender, e) =>
            {
                if (AddressPopulated())
                {
                    var areYouSureText = Resources.GetString(Resource.String.JobCreation_AreYouSure);

                    DialogHelper.ShowAreYouSure(this, areYouSureText, (o, e2) => { UpdateAddress(); });
                }
                else
                {
                    UpdateAddress();
                }
            };

            Start.Click += (sender, e) => controller.Start();

            // The visibility and enabled-state bindings are added last.
            SetControlVisibility();
        }

        private void SetControlVisibility()
        {
            // BoolToVisibility hides the service-period layout entirely when the controller
            // reports it as not visible.
            bindings.Add(this.SetBinding(() => controller.ServicePeriodVisible, () => LayServicePeriod.Visibility).ConvertSourceToTarget(ValueConverters.BoolToVisibility));
            bindings.Add(this.SetBinding(() => controller.AccountEnable, () => CustomerCode.Enabled));
            bindings.Add(this.SetBinding(() => controller.AccountEnable, () => AccountSearch.Enabled));
            bindings.Add(this.SetBinding(() => controller.ContractVisible, () => LayContract.Visibility).ConvertSourceToTarget(ValueConverters.BoolToVisibility));
            bindings.Add(this.SetBinding(() => controller.StartEnabled, () => Start.Enabled));
        }

        private void SetUpTemplateControls()
        {
            // When the manual-search option is on, the spinner layout is hidden and the manual
            // search layout is shown. Otherwise the spinner is used.
            if (Session.MobileSystemOptions.ManualWsjTemplateSearch)
            {
                LayTemplate.Visibility = ViewStates.Gone;
                LayTemplateManualSearch.Visibility = ViewStates.Visible;

                bindings.Add(this.SetBinding(() => controller.TemplateSearchText, () => TemplateSearchText.Text, BindingMode.TwoWay));

                TemplateDescription.Visibility = ViewStates.Visible;
                // This binding follows the path through SelectedTemplate, so the description text
                // tracks the template the controller currently holds.
                bindings.Add(this.SetBinding(() => controller.SelectedTemplate.Description, () => TemplateDescription.Text, BindingMode.TwoWay));

                TemplateSearch.Click += (sender, args) => ManualTemplateSearch();
            }
            else
            {
                SetUpTemplatesSpinner();
            }
        }

        private void ManualTemplateSearch()
        {
            // Blank or whitespace-only input shows a warning instead of starting a search.
            if (string.IsNullOrWhiteSpace(TemplateSearchText.Text))
            {
                var title = GetString(Resource.String.enterTemplateCodeTitle);
                var msg = GetString(Resource.String.pleaseEnterTemplateCode);

                DialogHelper.ShowWarning(this, title, msg);
            }
            else
            {
                controller.TemplateSearch();
            }
        }

        private void SetUpTemplatesSpinner()
        {
            // With no templates, the layout is hidden and no adapter or handler is attached, so
            // TemplateIndex is never set from this spinner.
            if (controller.Templates.Any() == false)
            {
                LayTemplate.Visibility = ViewStates.Gone;
                return;
            }

            // Spinner positions map one-to-one to controller.TemplateDescriptions, which is why
            // e.Position can be written straight to TemplateIndex.
            var spinnerAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, controller.TemplateDescriptions);
            spinnerAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            Template.Adapter = spinnerAdapter;
            Template.ItemSelected += TemplateOnItemSelected;
        }

        private void TemplateOnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            controller.TemplateIndex = e.Position;
            TxtTemplateCode.Visibility = ViewStates.Visible;
            // The template code is shown when it is set. A null code falls back to the
            // description, and with no selected template the text becomes null.
            TxtTemplateCode.Text = controller.SelectedTemplate?.TemplateCode ?? controller.SelectedTemplate?.Description;
        }

        private void SetUpTypesSpinner()
        {
            var spinnerAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, controller.TypeNames);
            spinnerAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            Type.Adapter = spinnerAdapter;
            // User selections write the position into TypeIndex.
            Type.ItemSelected += (sender, e) => controller.TypeIndex = e.Position;

            // When the controller changes SelectedJobType, the spinner is moved to the
            // controller's TypeIndex, which keeps the two in step in both directions.
            bindings.Add(this.SetBinding(() => controller.SelectedJobType)
               .WhenSourceChanges(() =>
               {
                   Type.SetSelection(controller.TypeIndex);
               }));
        }

        private void SetUpServicePeriodSpinner()
        {
            var spinnerAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, controller.PeriodNames);
            spinnerAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            ServicePeriod.Adapter = spinnerAdapter;
            // User selections write the position into PeriodIndex.
            ServicePeriod.ItemSelected += (sender, e) => controller.PeriodIndex = e.Position;

            // The list of period names can change along with the selected period, so the adapter
            // is emptied, refilled from PeriodNames and refreshed before the selection is restored
            // from PeriodIndex.
            bindings.Add(this.SetBinding(() => controller.SelectedServicePeriod)
               .WhenSourceChanges(() =>
               {
                   spinnerAdapter.Clear();
                   spinnerAdapter.AddAll(controller.PeriodNames);
                   spinnerAdapter.NotifyDataSetChanged();

                   ServicePeriod.SetSelection(controller.PeriodIndex);
               }));
        }

        /// <summary>
        /// The account, test and template triggers all pass their text under the same "SearchText"
        /// extra, but each uses its own request code for the reply.
        /// </summary>
        protected void AccountSearchTrigger(string searchText)
        {
            var accountSearchIntent = new Intent(this, typeof(CustomerSearchActivity));
            accountSearchIntent.PutExtra("SearchText", searchText);

            StartActivityForResult(accountSearchIntent, AccountSearchRequestCode);
        }

        protected void TestSelectionTrigger(string searchText)
        {
            var testSelectionIntent = new Intent(this, typeof(TestSelectionActivity));
            testSelectionIntent.PutExtra("SearchText", searchText);

            StartActivityForResult(testSelectionIntent, TestSelectionRequestCode);
        }

        protected void TemplateSelectionTrigger(string templateList)
        {
            var templateSelectionIntent = new Intent(this, typeof(TemplateSelectionActivity));
            templateSelectionIntent.PutExtra("SearchText", templateList);

            StartActivityForResult(templateSelectionIntent, TemplateSelectionRequestCode);
        }

        /// <summary>
        /// The contract list goes under ContractListKey, and the result returns as
        /// SelectedContractKey.
        /// </summary>
        private void ContractSelectionTrigger(string contractList)
        {
            var contractSelectionIntent = new Intent(this, typeof(ContractSelectionActivity));
            contractSelectionIntent.PutExtra("ContractListKey", contractList);

            StartActivityForResult(contractSelectionIntent, ContractSelectionRequestCode);
        }

        /// <summary>
        /// The wizard is started and this activity is finished immediately, so it does not stay on
        /// the back stack and does not receive this request code's result. The FinishOnReset flag
        /// is passed along to the wizard.
        /// </summary>
        private void JobCompletionTrigger(string job)
        {
            var completionIntent = new Intent(this, typeof(JobCreationJobWizardActivity));
            completionIntent.PutExtra("JobKey", job);
            completionIntent.PutExtra("FinishOnReset", true);

            StartActivityForResult(completionIntent, JobCompletionRequestCode);

            Finish();
        }

        /// <summary>
        /// This returns true when any of the six delivery fields has at least one character. For
        /// example, a PostCode holding a single space counts as populated, because Any() checks
        /// only the length.
        /// </summary>
        private bool AddressPopulated()
        {
            return
                DelName.Text.Any() ||
                Address1.Text.Any() ||
                Address2.Text.Any() ||
                Address3.Text.Any() ||
                Address4.Text.Any() ||
                PostCode.Text.Any();
        }

        private void UpdateAddress()
        {
            controller.SetAddressFromDeviceLocation();
        }

        /// <summary>
        /// RunOnUiThread posts the dialog to the UI thread, so the event can be raised from any
        /// thread.
        /// </summary>
        private void controller_NoServicePeriodsFound(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                var title = GetString(Resource.String.noValidServicePeriodsTitle);
                var message = GetString(Resource.String.noValidServicePeriodsMessage);

                DialogHelper.ShowMessage(this, title, message);
            });
        }
    }
}
