/*
 * Lets the user choose the item that a barcode will be applied to. The barcode arrives as an
 * intent extra and goes to the controller together with UpdateStocksBarcode as a callback. That
 * callback deserializes the chosen result, asks the user to confirm, updates stock through the
 * controller and closes the screen after a success.
 */
using Android.App;
using Android.Content;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.Stock.IDNumber;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using System;

namespace elsaRa.Mobile.UI.Droid.Stock.IDNumber
{
    [Activity(Label = "@string/IDNumber", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class ItemSelectionActivity : MVVMSingleFragmentActivityBase<ItemSelectionController>
    {
        /// <summary>
        /// NFCBarcodeFragment uses this extra key when it starts this activity.
        /// </summary>
        public const string BarcodeKey = "BarcodeKey";

        protected override ItemSelectionController BuildNewController()
        {
            // The value is null when the intent carries no such extra.
            var passedBarcode = Intent.GetStringExtra(BarcodeKey);
            return new ItemSelectionController(Session, UpdateStocksBarcode, passedBarcode);
        }

        private void UpdateStocksBarcode(string serializedResult)
        {
            var result = controller.DeserializeResult(serializedResult);
            // A blank or missing barcode picks the plain message. Otherwise the barcode is put
            // into the format string.
            var msg = string.IsNullOrWhiteSpace(result.Barcode)
                ? GetString(Resource.String.MsgYouAreUpdatingStock)
                : string.Format(GetString(Resource.String.MsgYouAreUpdatingStockWithBarcode), result.Barcode);

            DialogHelper.ShowAreYouSure(this, msg, (x, y) =>
            {
                // This runs only when the user confirms. The activity finishes only when the
                // success dialog is dismissed.
                if (controller.UpdateStock(result.ItemNumber))
                {
                    DialogHelper.ShowOK(this, this.GetString(Resource.String.Success), this.GetString(Resource.String.MsgStockUpdated),
                        (sender, args) => { this.Finish(); });
                }
                else
                {
                    DialogHelper.ShowMessage(this, this.GetString(Resource.String.Success), this.GetString(Resource.String.ErrorUpdatingStock));
                }
            });
        }

        protected override string FragmentTag => "ItemSelectionFragment";
        protected override Func<Fragment> FragmentConstructor => () => new ItemSelectionFragment();
    }
}
