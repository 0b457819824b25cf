/*
 * Test search screen. ShowSearch sends the search text and the mandatory inspection flag, and
 * GetController builds a TestSearchController with that flag.
 */
using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.Core.Search.Helpers;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(Label = "@string/TestSearch", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class TestSearchActivity : AdvancedSearchBase
    {
        /// <summary>
        /// No FilterKey extra is written, so the shared base applies filter 0.
        /// </summary>
        public static void ShowSearch(Fragment fragment, int requestCode, elsaRa.Mobile.AppBusinessServices.EventArgClasses.ShowAdvancedSearchEventArgs e)
        {
            var intent = new Intent(fragment.Activity, typeof(TestSearchActivity));
            intent.PutExtra(SearchTextKey, e.SearchText);
            intent.PutExtra(MandatoryInspectionKey, e.MandatoryInspection);

            fragment.StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// The controller gets the session and a TestSearchHelper over that same session; the flag
        /// is set through the initializer after construction, and a missing extra makes it false.
        /// </summary>
        protected override AdvancedSearchControllerBase GetController()
        {
            return new TestSearchController((IAppServices)Session, new TestSearchHelper(Session)) 
            {
                MandatoryInspection = Intent.GetBooleanExtra(MandatoryInspectionKey, false)
            };
        }
    }
}
