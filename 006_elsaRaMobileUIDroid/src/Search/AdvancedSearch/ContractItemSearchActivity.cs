/*
 * Opens and configures the contract item search. ShowSearch packs the search text, filter,
 * contract number and search type into the intent, and GetController rebuilds a
 * ContractItemSearchController from those extras.
 */
using Android.App;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core.Search.TextManagers;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    [Activity(Label = "@string/ContractItemSearch", WindowSoftInputMode = Android.Views.SoftInput.AdjustPan, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    class ContractItemSearchActivity : AdvancedSearchBase
    {
        public const string ContNoKey = "ContNoKey";
        public const string TypeKey = "TypeKey";

        /// <summary>
        /// Two overloads exist so the result returns to either the activity's or the fragment's
        /// OnActivityResult under the given request code.
        /// </summary>
        public static void ShowSearch(Activity activity, int requestCode, ShowContItemAdvancedSearchEventArgs e)
        {
            var intent = GetIntent(activity, e);
            activity.StartActivityForResult(intent, requestCode);
        }

        public static void ShowSearch(Fragment fragment, int requestCode, ShowContItemAdvancedSearchEventArgs e)
        {
            var intent = GetIntent(fragment.Activity, e);
            fragment.StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// When TypeKey is missing, the search type is 0 cast to ContractItemSearchType; a missing
        /// ContNoKey gives a null contract number.
        /// </summary>
        protected override AdvancedSearchControllerBase GetController()
        {
            return new ContractItemSearchController((IAppServices)Session, Intent.GetStringExtra(ContNoKey), (ContractItemSearchType)Intent.GetIntExtra(TypeKey, 0), new ContractItemSearchTextManager());
        }

        private static Intent GetIntent(Activity activity, ShowContItemAdvancedSearchEventArgs e)
        {
            var intent = new Intent(activity, typeof(ContractItemSearchActivity));
            intent.PutExtra(SearchTextKey, e.SearchText);
            intent.PutExtra(FilterKey, e.SearchFilter);
            intent.PutExtra(ContNoKey, e.ContNo);               
            // The enum is stored as its int value and cast back in GetController, so both sides
            // must agree on the enum's numbering.
            intent.PutExtra(TypeKey, (int)e.SearchType);
            return intent;
        }
    }
}
