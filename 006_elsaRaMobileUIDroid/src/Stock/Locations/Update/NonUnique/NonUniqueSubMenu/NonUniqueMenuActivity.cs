/*
 * Hosts the menu shown for non-unique stock items. BuildController reads the serialized stock data
 * from the launching intent under StockDataKey. BuildFragment adds a NonUniqueMenuFragment to the
 * content area, and InitializeFragment gives that fragment the controller. The fragment uses the
 * controller in OnActivityCreated, so Init must have run by then.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update.NonUnique.NonUniqueSubMenu;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Menu;

namespace elsaRa.Mobile.UI.Droid.Stock.Locations.Update.NonUnique.NonUniqueSubMenu
{
    [Activity]
    class NonUniqueMenuActivity : MenuActivityBase<NonUniqueMenuController>, IFragmentActivity
    {
        public const string StockDataKey = "StockDataKey";

        protected string FragmentTag => nameof(NonUniqueMenuFragment);

        public void InitializeFragment(Fragment fragment)
        {
            ((NonUniqueMenuFragment)fragment).Init(controller);
        }

        protected override void BuildFragment()
        {
            // The tag lookup comes first so that a fragment already present, for example after the
            // activity is recreated, is not added a second time.
            var fragment = FragmentManager.FindFragmentByTag(FragmentTag);
            if (fragment == null)
            {
                fragment = new NonUniqueMenuFragment() { };
                var ft = FragmentManager.BeginTransaction();
                ft.Add(Android.Resource.Id.Content, fragment, FragmentTag);
                ft.Commit();
            }
        }

        protected override NonUniqueMenuController BuildController()
        {
            // The key must match the extra name set by the search screen that launches this
            // activity.
            return new NonUniqueMenuController(Intent.GetStringExtra(StockDataKey));
        }
    }
}
