/*
 * Android screen for entering a new item, which hands lookups, validation and saving to an
 * ItemCreationController. OnCreate loads the layout, then binds widget text, visibility and
 * enabled state to controller properties. If the launching intent supplies an account, that
 * account is filled in and locked. The controller receives callbacks that open the customer and
 * sub-group search screens; each search's pick comes back through OnActivityResult, which feeds it
 * to the controller and re-runs the lookup. The ShowMessage subscription made in OnCreate is
 * removed again in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Runtime;
using Android.Text;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;
using static elsaRa.Mobile.UI.Droid.Support.ValueConverters;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.ItemSelection.ItemCreation
{
    [Activity(Label = "@string/CreateItem")]
    internal class ItemCreationActivity : ItemCreationActivityBindings
    {
        /// <summary>
        /// Request codes that OnActivityResult uses to tell which search screen returned, so the
        /// two values must stay distinct.
        /// </summary>
        public const int AccountSearchRequestCode = 1;
        public const int SubGroupSearchRequestCode = 2;

        /// <summary>
        /// Intent extra read in OnCreate; a non-blank value presets the account and locks it.
        /// </summary>
        public const string AccountNumberKey = "AccountNumberKey";

        public const string JobTypeKey = "JobTypeKey";

        /// <summary>
        /// Maximum characters the length filter lets the user type into ItemNumber.
        /// </summary>
        private const int MaxItemNumberFieldSize = 20;

        /// <summary>
        /// Extra key under which ReturnCreatedItem places the serialized item in the result intent.
        /// </summary>
        public const string CreatedItemKey = "CreatedItemKey";

        protected override string TaskFragmentTag
        {
            get
            {
                return "ItemCreationActivity";
            }
        }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // Keeps the keyboard hidden on entry and resizes the window when it appears, so the
            // form stays reachable.
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden | SoftInput.AdjustResize);

            SetContentView(Resource.Layout.SC_ItemCreate);

            // Must follow SetContentView, because the widget properties locate their views with
            // FindViewById and would find nothing earlier.
            CreateBindings();

            string AccountNumber = Intent.GetStringExtra(AccountNumberKey);

            // A missing, empty or whitespace-only extra leaves the account fields editable.
            if (!string.IsNullOrWhiteSpace(AccountNumber))
            {
                controller.AccountNumber = AccountNumber;

                // Runs the lookup at once to fill in the account name, then disables the search
                // button and code field so the preset account cannot be changed.
                controller.AccountSearch();
                AccountSearch.Enabled = false;
                CustomerCode.Enabled = false;
            }

            // Runs in every case, after any preset account has been applied.
            controller.HandleCustomerEquipmentControls();

            // lets subscribe to the ShowMessage event to enable showing a dialog upon the user request
            controller.ShowMessage += controller_ShowMessage;
        }

        protected override ItemCreationController BuildNewController()
        {
            // The callbacks let the controller return a result and open the search screens without
            // referring to Android types.
            return new ItemCreationController(Session,
                                              ReturnCreatedItem,
                                              AccountSearchTrigger,
                                              SubGroupSearchTrigger,
                                              new ItemCreationTextManager());
        }

        /// <summary>
        /// Callback given to the controller: returns the serialized item with Result.Ok and closes
        /// this screen.
        /// </summary>
        private void ReturnCreatedItem(string serializedItem)
        {
            Intent result = new Intent();
            result.PutExtra(CreatedItemKey, serializedItem);
            SetResult(Result.Ok, result);
            Finish();
        }

        // Data bindings:
        //      1)  EditTexts bound to their target - setting the EditText text sets the targets property, and vice versa

        private void CreateBindings()
        {
            // Two-way binding, so typing a code updates the controller and setting AccountNumber
            // in code updates the field.
            bindings.Add(this.SetBinding(() => controller.AccountNumber, () => CustomerCode.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.AccountName, () => CustomerName.Text));
            AccountSearch.Click += (sender, args) => controller.AccountSearch();

            bindings.Add(this.SetBinding(() => SerialNumber.Text, () => controller.SerialNumber, BindingMode.TwoWay));

            bindings.Add(this.SetBinding(() => controller.Code, () => ItemNumberPrefix.Text));
            bindings.Add(this.SetBinding(() => ItemNumber.Text, () => controller.EditableItemNumber, BindingMode.TwoWay));

            bindings.Add(this.SetBinding(() => controller.EditableCustomerItemNumber, () => TxtCustomerItemNo.Text, BindingMode.TwoWay));


            // BoolToVisibility turns the controller's flag into the layout's visibility.
            bindings.Add(this.SetBinding(() => controller.CustomerItemNumberVisible, () => LayCustomerItemNo.Visibility)
                             .ConvertSourceToTarget(ValueConverters.BoolToVisibility));

            bindings.Add(this.SetBinding(() => controller.NextItemNoVisible, () => NextItemNo.Visibility)
                             .ConvertSourceToTarget(ValueConverters.BoolToVisibility));

            bindings.Add(this.SetBinding(() => controller.ItemNumberEnabled, () => ItemNumber.Enabled));

            NextItemNo.Click += (sender, args) => controller.GetNextItemNumber();


            // Item number length filter
            InputFilterLengthFilter filterLength = new InputFilterLengthFilter(MaxItemNumberFieldSize);
            // SetFilters replaces the field's filter set with only the length filter.
            ItemNumber.SetFilters(new IInputFilter[] { filterLength });


            bindings.Add(this.SetBinding(() => controller.SubGroupCode, () => SubGroupCode.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.SubGroupName, () => SubGroupName.Text));
            SubGroupSearch.Click += (sender, args) => controller.SubGroupSearch();

            bindings.Add(this.SetBinding(() => controller.Description, () => Description.Text, BindingMode.TwoWay));


            // Save
            bindings.Add(this.SetBinding(() => controller.AllowSave, () => Save.Enabled));
            Save.Click += OnSaveOnClick;
        }

        protected virtual void OnSaveOnClick(object sender, EventArgs e)
        {
            // The screen closes only when Save reports success and stays open otherwise.
            if (controller.Save())
            {
                Finish();
            }
        }


        /// <summary>
        /// Called by the controller, which passes the typed text on to the search screen as its
        /// "SearchText" extra.
        /// </summary>
        protected void AccountSearchTrigger(string searchText)
        {
            Intent intent = new Intent(this, typeof(CustomerSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, AccountSearchRequestCode);
        }

        protected void SubGroupSearchTrigger(string searchText)
        {
            Intent intent = new Intent(this, typeof(SubGroupSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, SubGroupSearchRequestCode);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // A null result intent is ignored; resultCode is not checked, so any returned intent
            // is handled.
            if (data != null)
            {
                if (requestCode == SubGroupSearchRequestCode)
                {
                    // The returned code is written to both the field and the controller before the
                    // lookup runs again.
                    SubGroupCode.Text = data.GetStringExtra("CodeKey");
                    controller.SubGroupCode = SubGroupCode.Text;
                    controller.SubGroupSearch();
                }

                if (requestCode == AccountSearchRequestCode)
                {
                    CustomerCode.Text = data.GetStringExtra("CodeKey");
                    controller.AccountNumber = CustomerCode.Text;
                    controller.AccountSearch();
                }
            }
        }

        protected void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            // This event executes on a non-UI thread - as Xamarin Android does not allow dialogues to be created on a background thread
            // the reuqest to show a dialog needs to be sent to the Activities UI thread via the RunOnUiThread method

            RunOnUiThread(() => DialogHelper.ShowMessage(this, e));
        }

        /// <summary>
        /// Keeps a reference to every binding created in CreateBindings for the lifetime of the
        /// activity.
        /// </summary>
        protected List<Binding> bindings = new List<Binding>();

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The null check keeps OnDestroy from failing if the controller was never created.
            if (controller != null)
            {
                controller.ShowMessage -= controller_ShowMessage;
            }
        }
    }
}
