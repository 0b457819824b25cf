/*
 * Project search screen on the shared advanced search flow; it only supplies a
 * ProjectSearchController built from the current session and a ProjectSearchHelper over that same
 * session.
 */
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.Core.Search.Helpers;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(Label = "@string/ProjectSearch", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class ProjectSearchActivity : AdvancedSearchBase
    {
        protected override AdvancedSearchControllerBase GetController()
        {
            return new ProjectSearchController((IAppServices)Session, new ProjectSearchHelper(Session));
        }
    }
}
