/*
 * Edits the quantity split for one line through PartialDeliveryController, which is built from the
 * extras and holds the rules. OnCreate fills the boxes and the accessory list from the
 * controller's view. Save reads the three boxes, asks the controller to save and acts on the
 * result: it returns at once, asks about accessories first, or waits on the stock prompt. That
 * prompt comes from the controller through the ShowInsufficientStock callback and can retry the
 * save with the stock check overridden.
 */
using System;
using System.Globalization;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ProofOfDelivery;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.POD
{
    /// <summary>
    /// Splits one POD line into delivered, damaged and unwanted quantities (with its accessories).
    /// Extras: IdKey (the line's key), ContractKey (the contract as JSON) and
    /// QuantityAlreadOverDeliveredKey. On save it returns Ok with ResultKey, the JSON list of the
    /// keys of the lines it changed.
    /// </summary>
    [Activity(Label = "@string/PartialDelivery", WindowSoftInputMode = SoftInput.StateHidden)]
    internal class PartialDeliveryActivity : ActivityBase
    {
        public const string IdKey = "IdKey";
        public const string ContractKey = "ContractKey";
        public const string QuantityAlreadyOverDeliveredKey = "QuantityAlreadOverDeliveredKey";
        public const string ResultKey = "ResultKey";

        private PartialDeliveryController controller;
        private EditText txtDelivered;
        private EditText txtDamaged;
        private EditText txtUnwanted;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Without a session nothing is built and the save button is never wired.
            if (Session == null)
            {
                return;
            }

            SetContentView(Resource.Layout.pod_partial_delivery);
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // A missing over-delivered quantity extra counts as 0.
            controller = new PartialDeliveryController((IAppServices)Session, Intent.GetStringExtra(IdKey),
                new StockItemAvailabilityHelper(Session), Intent.GetStringExtra(ContractKey),
                Intent.GetDoubleExtra(QuantityAlreadyOverDeliveredKey, 0), ShowInsufficientStock);

            txtDelivered = FindViewById<EditText>(Resource.Id.txtPartialDelivered);
            txtDamaged = FindViewById<EditText>(Resource.Id.txtPartialDamaged);
            txtUnwanted = FindViewById<EditText>(Resource.Id.txtPartialUnwanted);
            FindViewById<Button>(Resource.Id.btnPartialSave).Click += (sender, e) => Save(false);

            var view = controller.RequestViewUpdate();
            FindViewById<TextView>(Resource.Id.txtPartialItemNo).Text = view.ItemNumber;
            // TotalToDeliver is formatted into the PartialToDeliver resource string.
            FindViewById<TextView>(Resource.Id.txtPartialToDeliver).Text = string.Format(Resources.GetString(Resource.String.PartialToDeliver), controller.TotalToDeliver);
            // Invariant culture matches TryRead, so 2.5 shows as "2.5" and reads back as 2.5
            // whatever the device's decimal separator.
            txtDelivered.Text = view.Delivered.ToString(CultureInfo.InvariantCulture);
            txtDamaged.Text = view.Damaged.ToString(CultureInfo.InvariantCulture);
            txtUnwanted.Text = view.Unwanted.ToString(CultureInfo.InvariantCulture);
            // Each accessory shows as item number, a dash and its description; no click handler is
            // attached.
            FindViewById<ListView>(Resource.Id.lstPartialAccessories).Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1,
                view.Accessories.Select(a => a.ItemNo + " - " + a.Description).ToList());
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Saves the quantities; a prompt about the accessories asks first, and either answer
        /// returns the changed keys.
        /// </summary>
        private void Save(bool overrideStockCheck)
        {
            var input = ReadQuantities();

            // Null means at least one box held something other than a blank or a non-negative
            // number.
            if (input == null)
            {
                Toast.MakeText(this, Resource.String.PartialInvalidQuantity, ToastLength.Short).Show();
                return;
            }

            // overrideStockCheck is false from the Save button and true only when the save is
            // retried from the stock prompt.
            var outcome = controller.Save(input, overrideStockCheck);

            switch (outcome.Result)
            {
                case PartialDeliveryController.SaveResult.Success:
                    Return(outcome);
                    break;
                case PartialDeliveryController.SaveResult.PromptToRemoveAccessories:
                case PartialDeliveryController.SaveResult.PromptToDeliverAccessories:
                    var message = outcome.Result == PartialDeliveryController.SaveResult.PromptToRemoveAccessories
                        ? Resource.String.PartialRemoveAccessories
                        : Resource.String.PartialDeliverAccessories;
                    DialogHelper.ShowYesNo(this, Title, Resources.GetString(message),
                        () =>
                        {
                            // Yes runs ProcessAccessories before returning the keys; No returns
                            // them without it.
                            outcome.ProcessAccessories();
                            Return(outcome);
                        },
                        () => Return(outcome));
                    break;
                case PartialDeliveryController.SaveResult.InsufficientStock:
                    // The controller has shown why; the user may deliver anyway from there.
                    break;
            }
        }

        private void ShowInsufficientStock(StockItemEnums.ItemAvailability availability)
        {
            // The item number and the availability value fill the message; Yes saves again with
            // the stock check overridden, and No leaves the screen open.
            var message = string.Format(Resources.GetString(Resource.String.PartialInsufficientStock), controller.RequestViewUpdate().ItemNumber, availability);
            DialogHelper.ShowYesNo(this, Title, message, () => Save(true), () => { });
        }

        private PartialDeliveryController.ViewQuantities ReadQuantities()
        {
            double delivered, damaged, unwanted;

            // Reading stops at the first bad box, so "abc" in Damaged means Unwanted is never read
            // and null is returned.
            if (!TryRead(txtDelivered, out delivered) || !TryRead(txtDamaged, out damaged) || !TryRead(txtUnwanted, out unwanted))
            {
                return null;
            }

            return new PartialDeliveryController.ViewQuantities { Delivered = delivered, Damaged = damaged, Unwanted = unwanted };
        }

        /// <summary>
        /// A blank box reads as zero.
        /// </summary>
        private static bool TryRead(EditText box, out double value)
        {
            value = 0;
            var text = box.Text?.Trim();
            // For example " 3.5 " gives 3.5, a blank gives 0, "-2" parses but fails the
            // non-negative test, and "3,5" fails because NumberStyles.Float allows no thousands
            // separator.
            return string.IsNullOrEmpty(text) || (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value >= 0);
        }

        private void Return(PartialDeliveryController.Outcome outcome)
        {
            var data = new Intent();
            // The caller gets only the changed line keys, as one JSON string, not the quantities.
            data.PutExtra(ResultKey, outcome.GetUpdatedKeysJSON());
            SetResult(Result.Ok, data);
            Finish();
        }
    }
}
