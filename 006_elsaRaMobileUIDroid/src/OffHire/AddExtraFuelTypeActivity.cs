/*
 * Picks one extra fuel type and returns it to the calling activity. The caller passes its current
 * fuel components as JSON in the "CurrentItemsKey" extra; these are deserialized and given to a
 * new AddExtraFuelTypeController, together with parameters built from the session. The hosted
 * AddExtraFuelTypeFragment sets the controller's NewItem and raises NewItemAdded. The activity
 * then serializes that item into "NewItemKey", sets Result.Ok and finishes.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using elsaRa.Mobile.UI.Droid.ServiceModule;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.AppBusinessServices.OffHire.AddFuel;
using Newtonsoft.Json;


using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.Core.OffHire;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    [Activity(Label = "@string/AddExtraFuelType",
              WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class AddExtraFuelTypeActivity : MVVMSingleFragmentActivityBase<AddExtraFuelTypeController>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Without a session the method returns before subscribing to NewItemAdded, so no
            // result is ever returned from this screen.
            if (Session == null)
            {
                return;
            }
            TaskFragment.GetFragment<SearchTaskFragment>(FragmentManager, SearchTaskFragment.FragmentTag);

            if (controller != null)
            {
                controller.NewItemAdded += controller_NewItemAdded;

            }

        }

        /// <summary>
        /// Called by the fragment from OnActivityCreated to hand it this activity's controller.
        /// </summary>
        public  void InitializeFragment(Fragment fragment)
        {
            if (fragment is AddExtraFuelTypeFragment)
            {
                var addExtraFuelTypeFragment = fragment as AddExtraFuelTypeFragment;

                addExtraFuelTypeFragment.Init(controller);
            }
        }

        protected override string FragmentTag
        {
            get { return "AddExtraFuelTypeFragment"; }
        }

        protected override Func<Fragment> FragmentConstructor
        {
            get { return () => new AddExtraFuelTypeFragment(); }
        }

        protected override AddExtraFuelTypeController BuildNewController()
        {
            var extraFuelTypeControllerParameters = ExtraFuelTypeParametersBuilder.BuildExtraFuelTypeParameters(Session);
            return new AddExtraFuelTypeController(Session, GetCurrentFuelItems(), extraFuelTypeControllerParameters);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                // Mirrors the subscription made in OnCreate so the handler is not left attached to
                // the controller.
                controller.NewItemAdded -= controller_NewItemAdded;
            }
        }

        /// <summary>
        /// The extra named "CurrentItemsKey" holds the JSON list itself. A missing or blank value
        /// gives an empty list.
        /// </summary>
        public List<StockFuelComponentItems> GetCurrentFuelItems()
        {
            var currentItems = new List<StockFuelComponentItems>();

            string serialisedCurrentItemsKey = Intent.GetStringExtra("CurrentItemsKey");

            if (string.IsNullOrWhiteSpace(serialisedCurrentItemsKey))
            {
                return currentItems;
            }

            currentItems = JsonConvert.DeserializeObject<List<StockFuelComponentItems>>(serialisedCurrentItemsKey);

            return currentItems;
        }

     
        /// <summary>
        /// Raised after a list row is tapped. The result is always Result.Ok, but "NewItemKey" is
        /// set only when NewItem exists and its ItemNo is not the empty string, so the caller must
        /// handle a missing extra.
        /// </summary>
        public void controller_NewItemAdded(object sender, EventArgs e)
        {
            var intent = new Intent();

            if (controller.NewItem != null && controller.NewItem.ItemNo != string.Empty)
            {
                var newItem = JsonConvert.SerializeObject(controller.NewItem);
                intent.PutExtra("NewItemKey", newItem);   
            }

            SetResult(Result.Ok, intent);

            Finish();
        }



    }

}
