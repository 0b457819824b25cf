/*
 * Screen for creating a customer stock item during job creation. A StockCreationController is
 * built from the code and name taken from the intent, and its properties are bound to the layout
 * through MvvmLight bindings. The serial number, item number and description bindings are two-way.
 * Save asks the controller to save and closes the screen. The controller is also given
 * TriggerJobCreationActivity as a callback, which opens job creation with the created item as
 * JSON.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.CustomerStockCreation;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.JobCreation;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.ItemSearch.StockCreation
{
    [Activity(Label = "@string/CreateItem")]
    internal class CustomerStockItemCreationActivity : CustomerStockItemCreationActivityBindings
    {
        public const string CodeKey = "CodeKey";
        public const string NameKey = "NameKey";

        /// <summary>
        /// Keeps the binding objects referenced for the life of the activity. OnDestroy drops the
        /// list.
        /// </summary>
        private List<Binding> bindings = new List<Binding>();

        protected override string TaskFragmentTag
        {
            get { return nameof(CustomerStockItemCreationActivity); }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            Window.SetSoftInputMode(SoftInput.StateVisible | SoftInput.AdjustPan);

            SetContentView(Resource.Layout.CustomerStockItemCreation);

            // Bindings must come after SetContentView, because the view properties find their
            // widgets in the loaded layout and would return null before it is set.
            CreateBindings();
        }

        protected override void OnDestroy()
        {
            bindings = null;

            base.OnDestroy();
        }

        protected override CreationControllerBase BuildNewController()
        {
            // GetStringExtra gives null for an absent extra, and that null is passed on to the
            // controller unchanged.
            var code = Intent.GetStringExtra(CodeKey);
            var name = Intent.GetStringExtra(NameKey);

            return new StockCreationController(Session, code, name, TriggerJobCreationActivity);
        }

        private void CreateBindings()
        {
            bindings.Add(this.SetBinding(() => controller.SerialNumber, () => SerialNumber.Text, BindingMode.TwoWay));

            bindings.Add(this.SetBinding(() => controller.Code, () => ItemNumberPrefix.Text));

            bindings.Add(this.SetBinding(() => controller.EditableItemNumber, () => ItemNumber.Text, BindingMode.TwoWay));

            // Caps typing in the item number at controller.ItemNoMaxLength characters. With a
            // limit of 10, an eleventh character is rejected.
            var maxLength = new InputFilterLengthFilter(controller.ItemNoMaxLength);
            ItemNumber.SetFilters(new IInputFilter[] { maxLength });

            bindings.Add(this.SetBinding(() => controller.Description, () => Description.Text, BindingMode.TwoWay));

            bindings.Add(this.SetBinding(() => controller.AllowSave, () => Save.Enabled));

            Save.Click += (sender, e) =>
            {
                controller.Save();
                Finish();
            };
        }

        /// <summary>
        /// Forwards the created item as JSON under JobCreationActivity.CreatedStockItemKey, then
        /// finishes so this screen is not returned to from job creation.
        /// </summary>
        protected void TriggerJobCreationActivity(string stockJSON)
        {
            var intent = new Intent(this, typeof(JobCreationActivity));

            intent.PutExtra(JobCreationActivity.CreatedStockItemKey, stockJSON);

            StartActivity(intent);

            Finish();
        }
    }
}
