/*
 * Shows SearchResult rows in a list, each with a title and two detail lines filled from the item's
 * Title, Details and Details2. GetView reuses a recycled row when one is given and otherwise
 * inflates the two-line layout. Both detail lines are then passed to the base class's
 * SetTextVisibility.
 */
namespace elsaRa.Mobile.UI.Droid.Search
{
    using System.Collections.Generic;

    using Android.App;
    using Android.Views;
    using Android.Widget;

    using elsaRa.Mobile.CommonData.Models;
    using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

    class SearchResultAdapter : AdapterBase<SearchResult>, ISearchAdapter<SearchResult>
    {
        public SearchResultAdapter(Activity context, List<SearchResult> items) : base(context, items) {}

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            // Recycled rows use the same layout, so their text views are looked up and overwritten
            // every time.
            var view = convertView ?? cdt.LayoutInflater.Inflate(Resource.Layout.list_item_two_lines, null);
            var txtHeading = view.FindViewById<TextView>(Resource.Id.txtItemTitle);
            var txtSubHeading1 = view.FindViewById<TextView>(Resource.Id.txtItemSubHeading);
            var txtSubHeading2 = view.FindViewById<TextView>(Resource.Id.txtItemSubHeading2);

            txtHeading.Text = item.Title;
            txtSubHeading1.Text = item.Details;
            txtSubHeading2.Text = item.Details2;

            SetTextVisibility(txtSubHeading1);
            SetTextVisibility(txtSubHeading2);

            return view;
        }
    }
}
