/*
 * Edits the location of an existing non-unique item using only the shared controls and bindings
 * from the base class. The controller is built from the serialized stock data passed under
 * StockDataKey and the current session. CreateBindings runs after SetContentView so that the
 * base's view lookups find the views of this layout.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update;
using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update.NonUnique;
using elsaRa.Mobile.Core;

namespace elsaRa.Mobile.UI.Droid.Stock.Locations.Update.NonUnique
{
    [Activity(Label = "@string/Location")]
    class UpdateNonUniqueLocationActivity : UpdateLocationActivityBase
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.UpdateNonUniqueLocation);

            this.CreateBindings();
        }

        protected override string TaskFragmentTag => nameof(UpdateNonUniqueLocationActivity);

        protected override UpdateLocationControllerBase BuildNewController()
        {
            return new UpdateNonUniqueLocationController(Intent.GetStringExtra(StockDataKey), SessionLocator.GetSession(false));
        }
    }
}
