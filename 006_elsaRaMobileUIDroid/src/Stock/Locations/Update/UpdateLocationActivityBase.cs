/*
 * Common behaviour for all location-update screens: binding controller state to the shared
 * controls, and saving. Subclasses set their layout and then call CreateBindings. That binds item
 * details and current location one way, binds NewLocation two way with the location field, and
 * wires up the Save button. Saving asks for confirmation, calls controller.SaveLocation, and then
 * either returns to the location menu or shows an error, depending on the SaveResult.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

using static elsaRa.Mobile.AppBusinessServices.Enums.Locations;
using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition.Allocation;
using elsaRa.Mobile.UI.Droid.Stock.Locations.SubMenu;
using elsaRa.Mobile.UI.Droid.Stock.Locations.Update.Unique;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.Locations.Update
{
    [Activity]
    abstract class UpdateLocationActivityBase : UpdateUniqueLocationControls
    {
        public const string StockDataKey = "StockDataKey";
        /// <summary>
        /// Keeps a reference to every binding for the life of the activity; subclasses add their
        /// own bindings here as well.
        /// </summary>
        protected List<Binding> bindings = new List<Binding>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        /// <summary>
        /// Must run after SetContentView, because the control properties look up views in the
        /// current layout; each call adds another Save click handler, so it should be called only
        /// once.
        /// </summary>
        protected virtual void CreateBindings()
        {
            bindings.Add(this.SetBinding(() => controller.ItemDetails, () => ItemDetails.Text));
            bindings.Add(this.SetBinding(() => controller.CurrentLocation, () => CurrentLocation.Text));
            bindings.Add(this.SetBinding(() => controller.NewLocation, () => Location.Text, BindingMode.TwoWay));
            Save.Click += (sender, e) =>
            {
                SaveLocation();
            };
        }

        void SaveLocation()
        {
            // The keyboard is hidden before the confirmation dialog opens.
            KeyboardHelper.HideSoftKeyboard(this, Location);
            // The "no" callback does nothing, so cancelling leaves the entered location as it is.
            DialogHelper.ShowYesNo(this, string.Empty, Resources.GetString(Resource.String.ConfirmSave), (x, y) =>
            {
                var result = controller.SaveLocation();
                HandleSave(result);
            }, (x, y) => { });
        }

        void HandleSave(SaveResult result)
        {
            switch (result)
            {
                case SaveResult.Success:
                    var intent = new Intent(this, typeof(LocationMenuActivity));
                    // ClearTop together with SingleTop brings an existing LocationMenuActivity to
                    // the front and clears the activities above it, and Finish also closes this
                    // screen.
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    StartActivity(intent);
                    Finish();
                    break;
                case SaveResult.InvalidLocation:
                    DialogHelper.ShowMessage(this, Resources.GetString(Resource.String.LocationUpdateUnableToStore), Resources.GetString(Resource.String.Error2));
                    break;
                // Any SaveResult other than Success or InvalidLocation throws.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
