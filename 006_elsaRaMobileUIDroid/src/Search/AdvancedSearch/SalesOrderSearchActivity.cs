/*
 * Sales order search screen on the shared advanced search flow; it only supplies a
 * SalesOrderSearchController built from the current session and a SalesOrderSearchHelper over that
 * same session.
 */
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.Core.Search.Helpers;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(Label = "@string/OrderSearch", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class SalesOrderSearchActivity : AdvancedSearchBase
    {
        protected override AdvancedSearchControllerBase GetController()
        {
            return new SalesOrderSearchController((IAppServices)Session, new SalesOrderSearchHelper(Session));
        }
    }
}
