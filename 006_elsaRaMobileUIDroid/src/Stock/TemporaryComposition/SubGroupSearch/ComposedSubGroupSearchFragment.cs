/*
 * Shows composed sub-group search results under a search field labelled with the Group string. The
 * base search fragment calls BindList, which wraps the controller's Results in an MvvmLight
 * adapter built by GetAdapter, so each result becomes one row showing group code and name.
 */
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.Search.MVVMSearch;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.SubGroupSearch
{
	/// <summary>
	/// Search for composed sub-groups by group code; each row shows the code and name.
	/// </summary>
	class ComposedSubGroupSearchFragment : MVVMSearchFragment<ComposedSubGroupSearchController, ComposedSubGroupSearchResult>
	{
		protected override string SearchForText => Resources.GetString(Resource.String.Group);

		protected override void BindList()
		{
			ListAdapter = controller.Results.GetAdapter(GetAdapter);
		}

		View GetAdapter(int position, ComposedSubGroupSearchResult item, View view)
		{
			// A recycled row arrives here as a non-null view and is refilled instead of inflated
			// again.
			if (view == null)
			{
				view = Activity.LayoutInflater.Inflate(Resource.Layout.ListItem_SearchResult, null);
			}

			view.FindViewById<TextView>(Resource.Id.ItemNo).Text = item.GroupCode;
			view.FindViewById<TextView>(Resource.Id.ItemDesc).Text = item.Name;
			// These results fill only two of the shared row layout's text lines, so the third is
			// removed from the layout.
			view.FindViewById<TextView>(Resource.Id.ListItemSubText).Visibility = ViewStates.Gone;
			return view;
		}
	}
}
