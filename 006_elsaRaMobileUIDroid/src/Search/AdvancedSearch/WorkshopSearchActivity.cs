/*
 * Workshop search screen. ShowSearch passes the search text and filter to a new
 * WorkshopSearchActivity, and GetController combines the session with a WorkshopSearchTextManager
 * and a WorkshopSearchHelperCore.
 */
using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.Core.Search.Helpers;
using elsaRa.Mobile.Core.Search.TextManagers;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(Label = "@string/WorkshopSearch", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class WorkshopSearchActivity : AdvancedSearchBase
    {
        /// <summary>
        /// ShowSearch takes a fragment, so the result returns to that fragment's OnActivityResult
        /// under requestCode.
        /// </summary>
        public static void ShowSearch(Fragment fragment, int requestCode, elsaRa.Mobile.AppBusinessServices.EventArgClasses.ShowAdvancedSearchEventArgs e)
        {
            var intent = new Intent(fragment.Activity, typeof(WorkshopSearchActivity));
            intent.PutExtra(SearchTextKey, e.SearchText);
            intent.PutExtra(FilterKey, e.SearchFilter);
            
            fragment.StartActivityForResult(intent, requestCode);
        }

        protected override AdvancedSearchControllerBase GetController()
        {
            // The controller receives both the text manager and the session-bound helper, unlike
            // screens that take only one of them.
            return new WorkshopSearchController((IAppServices)Session, new WorkshopSearchTextManager(), new WorkshopSearchHelperCore(Session));
        }
    }
}
