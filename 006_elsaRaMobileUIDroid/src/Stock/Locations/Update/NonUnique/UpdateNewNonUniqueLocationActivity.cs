/*
 * Edits a new non-unique location and lets the user build the location text from several barcode
 * scans. It adds to the shared update base a separator label bound to the controller and a scanner
 * set up with ScannerRequestCode. Each successful scan is appended to NewLocation with the
 * displayed separator between parts, so repeated scans add to the text instead of replacing it.
 * Bindings are created only after the layout is set, because the view getters look up views in the
 * current content view.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update;
using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update.NonUnique;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid.Barcode;


namespace elsaRa.Mobile.UI.Droid.Stock.Locations.Update.NonUnique
{
    [Activity(Label = "@string/Location")]
    class UpdateNewNonUniqueLocationActivity : UpdateLocationActivityBase
    {
        /// <summary>
        /// Identifies results that come back from the scanner; results with any other request code
        /// go to the base handler.
        /// </summary>
        private const int ScannerRequestCode = 1;
        private TextView locationSeparator;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.UpdateNewNonUniqueLocation);

            this.CreateBindings();
        }

        /// <summary>
        /// The view is cached after the first lookup that finds it; before SetContentView has
        /// loaded UpdateNewNonUniqueLocation, the lookup gives null.
        /// </summary>
        public TextView LocationSeparator => this.locationSeparator ?? (this.locationSeparator = this.FindViewById<TextView>(Resource.Id.LocationSeparator));

        protected override string TaskFragmentTag => nameof(UpdateNewNonUniqueLocationActivity);

        protected override UpdateLocationControllerBase BuildNewController()
        {
            return new UpdateNewNonUniqueLocationController(Intent.GetStringExtra(StockDataKey), SessionLocator.GetSession(false));
        }

        protected override void CreateBindings()
        {
            base.CreateBindings();
            // One-way binding from controller.LocationSeparator to the label; the label's text is
            // what gets inserted between scans.
            bindings.Add(this.SetBinding(() => controller.LocationSeparator, () => LocationSeparator.Text));
            Barcode.SetupScanner(ScannerRequestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intent)
        {
            // Cancelled or failed results skip scan handling entirely.
            if (resultCode != Result.Ok)
            {
                base.OnActivityResult(requestCode, resultCode, intent);
                return;
            }

            if (requestCode == ScannerRequestCode)
            {
                var result = intent.GetStringExtra("SCAN_RESULT");

                // Blank scans are ignored and NewLocation stays unchanged.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    if (string.IsNullOrWhiteSpace(controller.NewLocation))
                    { 
                        controller.NewLocation = result;
                    }
                    else
                    {
                        // Example: with NewLocation "A1", separator "-" and scan "B2", the result
                        // is "A1-B2".
                        controller.NewLocation = $"{controller.NewLocation}{LocationSeparator.Text}{result}";
                    }
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, intent);
            }
        }
    }
}
