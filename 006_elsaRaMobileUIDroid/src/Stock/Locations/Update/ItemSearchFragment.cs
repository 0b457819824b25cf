/*
 * Shows the results of the location-update search as list rows with the item number and
 * description. BindList connects the controller's Results collection to an adapter built from
 * GetAdapter, which is called once for each visible row position.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.Search.MVVMSearch;
using static elsaRa.Mobile.UI.Droid.Search.SearchItem;
using elsaRa.Mobile.UI.Droid.Stock.Locations.Update.NonUnique;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.Locations.Update
{
    class ItemSearchFragment : MVVMSearchFragment<StockItemSearchController, LocationStockItemSearchResult>
    {
        /// <summary>
        /// The search box prompt comes from the ToSearchCode string resource.
        /// </summary>
        protected override string SearchForText => Resources.GetString(Resource.String.ToSearchCode);

        protected override void BindList()
        {
            ListAdapter = controller.Results.GetAdapter(GetAdapter);
        }

        /// <summary>
        /// Reuses the recycled row when one is given and inflates ListItem_SearchResult only when
        /// view is null; each field is rewritten on every call.
        /// </summary>
        View GetAdapter(int position, LocationStockItemSearchResult item, View view)
        {
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.ListItem_SearchResult, null);
            }

            view.FindViewById<TextView>(Resource.Id.ItemNo).Text = item.ItemNo;
            view.FindViewById<TextView>(Resource.Id.ItemDesc).Text = item.Description;
            // Only two fields are shown, so the sub-text line is hidden on every row, recycled or
            // new.
            view.FindViewById<TextView>(Resource.Id.ListItemSubText).Visibility = ViewStates.Gone;
            return view;
        }
    }
}
