/*
 * Contract search screen that reuses the shared advanced search flow and only supplies a
 * ContractSearchController built from the current session and a ContractSearchHelper over that
 * same session.
 */
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.Core.Search.Helpers;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(Label = "@string/ContractSearch", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class ContractSearchActivity : AdvancedSearchBase
    {
        protected override AdvancedSearchControllerBase GetController()
        {
            return new ContractSearchController((IAppServices)Session, new ContractSearchHelper(Session));
        }
    }
}
