/*
 * Edits the location of a unique item, where one barcode scan supplies the whole new location. It
 * adds a scanner setup to the base bindings. A successful result for ScannerRequestCode is written
 * to controller.NewLocation, which the base binds two-way to the location field.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update;
using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update.Unique;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.Barcode;


namespace elsaRa.Mobile.UI.Droid.Stock.Locations.Update.Unique
{
    [Activity(Label = "@string/Location")]
    class UpdateUniqueLocationActivity : UpdateLocationActivityBase
    {
        /// <summary>
        /// Only results returned with this code are treated as scans.
        /// </summary>
        private const int ScannerRequestCode = 1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.UpdateUniqueLocation);

            this.CreateBindings();
        }

        protected override string TaskFragmentTag => nameof(UpdateUniqueLocationActivity);

        protected override UpdateLocationControllerBase BuildNewController()
        {
            return new UpdateUniqueLocationController(Intent.GetStringExtra(StockDataKey), SessionLocator.GetSession(false));
        }

        protected override void CreateBindings()
        {
            base.CreateBindings();
            Barcode.SetupScanner(ScannerRequestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intent)
        {
            if (resultCode != Result.Ok)
            {
                base.OnActivityResult(requestCode, resultCode, intent);
                return;
            }

            if (requestCode == ScannerRequestCode)
            {
                var result = intent.GetStringExtra("SCAN_RESULT");
                // Unlike the new non-unique location screen, the scan replaces any existing text
                // instead of appending to it.
                controller.NewLocation = result;
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, intent);
            }
        }
    }
}
