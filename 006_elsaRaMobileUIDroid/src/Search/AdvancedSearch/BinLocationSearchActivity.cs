/*
 * Opens the advanced bin location search screen from a fragment and gives it a bin location search
 * controller seeded from the launch request. ShowSearch packs the search text, filter, bin code
 * and description from the event args into intent extras and starts the activity for a result.
 * GetController later reads the bin code and description back out of those extras.
 */
using Android.App;
using Android.Content;
using Android.Views;

using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(Label = "@string/BinLocationSearch", WindowSoftInputMode = SoftInput.StateAlwaysHidden, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class BinLocationSearchActivity : AdvancedSearchBase
    {
        /// <summary>
        /// Each key's value is its own name, and GetIntent writes and GetController reads the
        /// extras under these same keys.
        /// </summary>
        public const string BinCode = nameof(BinCode);
        public const string Description = nameof(Description);

        public static void ShowSearch(Fragment fragment, int requestCode, ShowAdvancedBinLocationSearchEventArgs e)
        {
            var intent = GetIntent(fragment.Activity, e);
            fragment.StartActivityForResult(intent, requestCode);
        }

        protected override AdvancedSearchControllerBase GetController()
        {
            return new BinLocationSearchController(Session)
            {
                BinCode = Intent.GetStringExtra(BinCode),
                Description = Intent.GetStringExtra(Description)
            };
        }

        private static Intent GetIntent(Activity activity, ShowAdvancedBinLocationSearchEventArgs e)
        {
            var intent = new Intent(activity, typeof(BinLocationSearchActivity));
            intent.PutExtra(SearchTextKey, e.SearchText);
            intent.PutExtra(FilterKey, e.SearchFilter);
            intent.PutExtra(BinCode, e.BinCode);
            intent.PutExtra(Description, e.Description);

            return intent;
        }
    }
}
