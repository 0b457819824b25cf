/*
 * Service repair search screen on the shared advanced search flow. Unlike the helper-based
 * screens, its controller gets the session plus a ServiceRepairSearchTextManager.
 */
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.Core.Search.TextManagers;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(Label = "@string/ServiceRepairSearch", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class ServiceRepairSearchActivity : AdvancedSearchBase
    {
        protected override AdvancedSearchControllerBase GetController()
        {
            return new ServiceRepairSearchController((IAppServices)Session, new ServiceRepairSearchTextManager());
        }
    }
}
