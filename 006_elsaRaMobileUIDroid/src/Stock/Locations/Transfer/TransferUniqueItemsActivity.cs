/*
 * Moves an item to a new location. Two-way bindings link the current and new location fields to
 * the controller. Save asks a yes/no question, calls controller.SaveLocation and passes the result
 * to HandleSave. On success the screen returns to an existing LocationMenuActivity.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using static elsaRa.Mobile.AppBusinessServices.Enums.Locations;
using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Transfer;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Stock.Locations.SubMenu;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.UI.Droid.Support;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.Stock.Locations.Transfer
{
    [Activity(Label = "@string/Location")]
    class TransferUniqueItemsActivity : TransferUniqueItemsControls
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be set before CreateBindings, because the control properties look up
            // their views with FindViewById.
            SetContentView(Resource.Layout.TransferUniqueItemsView);
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            CreateBindings();
        }

        protected override string TaskFragmentTag => "TransferUniqueItemsActivity";

        protected override TransferUniqueItemController BuildNewController()
        {
            // The session comes from SessionLocator with false, not from a base property.
            var startConextSession = Core.SessionLocator.GetSession(false);
            return new TransferUniqueItemController(startConextSession);
        }

        protected void CreateBindings()
        {
            // Two-way: typing updates controller.NewLocation, and controller changes update the
            // field.
            bindings.Add(this.SetBinding(() => controller.NewLocation, () => NewLocation.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.CurrentLocation, () => CurrentLocation.Text, BindingMode.TwoWay));

            // Each call to CreateBindings adds another Click handler. OnCreate calls it once.
            Save.Click += (sender, e) => { SaveLocation(); };
        }

        private void SaveLocation()
        {
            // The keyboard is hidden before the confirmation dialog opens.
            Support.KeyboardHelper.HideSoftKeyboard(this, NewLocation);
            // Saving happens only on yes. The no handler does nothing.
            DialogHelper.ShowYesNo(this, string.Empty, Resources.GetString(Resource.String.QuestionLocationItems), (x, y) =>
            {
                var result = controller.SaveLocation();
                HandleSave(result);
            }, (x, y) => { });
        }

        /// <summary>
        /// Any SaveResult other than Success or InvalidLocation throws, so a new enum value must be handled
        /// here.
        /// </summary>
        private void HandleSave(SaveResult result)
        {
            switch (result)
            {
                case SaveResult.Success:
                    {
                        var intent = new Intent(this, typeof(LocationMenuActivity));
                        // ClearTop with SingleTop brings back an existing menu activity in the
                        // task and removes the screens above it, instead of stacking a new menu.
                        // Finish then also closes this screen.
                        intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                        StartActivity(intent);
                        Finish();

                        break;
                    }
                case SaveResult.InvalidLocation:
                    // The fields are not cleared, so the user can edit and save again.
                    DialogHelper.ShowMessage(this, Resources.GetString(Resource.String.SaveFailed), Resources.GetString(Resource.String.ItemDoesntExist));
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Keeps the created bindings referenced from the activity for its lifetime.
        /// </summary>
        protected List<Binding> bindings = new List<Binding>();
    }
}
