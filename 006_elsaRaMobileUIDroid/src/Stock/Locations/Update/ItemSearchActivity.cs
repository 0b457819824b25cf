/*
 * Hosts the stock-item search screen used for location updates and sends the chosen result to the
 * right editor. The controller gets OpenDetailsActivity as its callback, so a picked result comes
 * back here as serialized stock data. That data is deserialized only to read its Unique value,
 * then passed on unchanged under the "StockDataKey" extra.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search.MVVMSearch;
using elsaRa.Mobile.UI.Droid.Stock.Locations.Update.NonUnique.NonUniqueSubMenu;
using elsaRa.Mobile.UI.Droid.Stock.Locations.Update.Unique;

namespace elsaRa.Mobile.UI.Droid.Stock.Locations.Update
{
    [Activity(Label = "@string/Location")]
    class ItemSearchActivity : MVVMSingleFragmentActivityBase<StockItemSearchController>
    {
        protected override StockItemSearchController BuildNewController()
        {
            // The method group gives the controller a callback it can call with the serialized
            // selection.
            return new StockItemSearchController(Session, OpenDetailsActivity);
        }

        protected override string FragmentTag => nameof(ItemSearchFragment);

        protected override Func<Fragment> FragmentConstructor => () => new ItemSearchFragment();

        private void OpenDetailsActivity(string serializedStockData)
        {
            // A nonzero Unique opens the unique-location editor; Unique == 0 opens the non-unique
            // submenu instead.
            var intent = controller.DeserializeResult(serializedStockData).Unique != 0
                ? new Intent(this, typeof(UpdateUniqueLocationActivity))
                : new Intent(this, typeof(NonUniqueMenuActivity));

            // This key string matches the StockDataKey constants that the target activities read
            // when they build their controllers.
            intent.PutExtra("StockDataKey", serializedStockData);
            StartActivity(intent);
        }
    }
}
