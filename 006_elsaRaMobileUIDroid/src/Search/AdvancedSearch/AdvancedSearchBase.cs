/*
 * Shared base for the advanced search screens: it applies the launcher's filter, lists the
 * controller's results, and returns the tapped result to the caller.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Common;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Search.AdvancedSearch
{
    abstract class AdvancedSearchBase : SearchActivityBase<AdvancedSearchControllerBase, SearchResult, SearchResultAdapter> 
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // A launcher that puts no FilterKey extra gets filter 0.
            taskFragment.Controller.SearchFilter = Intent.GetIntExtra(FilterKey, 0);

            adapter = new SearchResultAdapter(this, controller.Results);
            ListAdapter = adapter;
        }

        /// <summary>
        /// The chosen row's Value and ExtraValue go back under ResultKey and ExtraResultKey with
        /// Result.Ok, and then the screen closes.
        /// </summary>
        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var model = adapter[position];

            var returnIntent = new Intent();
            returnIntent.PutExtra(ResultKey, model.Value);
            returnIntent.PutExtra(ExtraResultKey, model.ExtraValue);
            SetResult(Result.Ok, returnIntent);
            Finish();
        }
    }
}
