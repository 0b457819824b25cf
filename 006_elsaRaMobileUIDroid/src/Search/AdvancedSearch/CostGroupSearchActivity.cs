/*
 * Cost group search screen on the shared advanced search flow; it only supplies a
 * CostGroupSearchController built from the current session and a CostGroupSearchHelper over that
 * same session.
 */
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.Core.Search.Helpers;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(Label = "@string/CostGroupSearch", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class CostGroupSearchActivity : AdvancedSearchBase
    {
        protected override AdvancedSearchControllerBase GetController()
        {
            return new CostGroupSearchController((IAppServices)Session, new CostGroupSearchHelper(Session));
        }
    }
}
