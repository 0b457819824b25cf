/*
 * Binds stock search results to list rows, reusing a recycled row view when Android supplies one.
 * Each row shows the description, a labelled sub-group and one line that joins the item number and
 * serial number. The sub-group and number lines are hidden when their text ends up blank.
 */
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;

using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.Allocation.ReplaceItems
{
    class StockSearchResultAdapter : AdapterBase<StockItemSearchResult>, ISearchAdapter<StockItemSearchResult>
    {
        public StockSearchResultAdapter(Android.App.Activity context, List<StockItemSearchResult> items) : base(context, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            // A recycled convertView is reused; otherwise the StockSearchResult layout is inflated
            // without a parent.
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.StockSearchResult, null);
            var lblDescription = view.FindViewById<TextView>(Resource.Id.Description);
            var lblSubGroup = view.FindViewById<TextView>(Resource.Id.Sub_Group);
            // The view held as lblCategory receives the item and serial numbers, not a category.
            var lblCategory = view.FindViewById<TextView>(Resource.Id.Item_Number_Serial_Number);

            string strDescription = TextHelper.AppendDetails(string.Empty, false, string.Empty, item.Description);
            string strSubGroup = TextHelper.AppendDetails(string.Empty, false, Strings.SubGroup, item.SubGroup);
            string strItemNumber = TextHelper.AppendDetails(string.Empty, true, Strings.ItemNumber, item.ItemNo);
            // The item-number text is passed back into AppendDetails so the serial number is added
            // to the same string.
            strItemNumber = TextHelper.AppendDetails(strItemNumber, true, Strings.SerialNo, item.SerialNo);

            lblDescription.Text = strDescription;
            lblSubGroup.Text = strSubGroup;
            lblCategory.Text = strItemNumber;

            // The description line's visibility is never changed here; only the other two lines
            // can collapse.
            SetTextVisibility(lblSubGroup);
            SetTextVisibility(lblCategory);

            return view;
        }

        private static void SetTextVisibility(TextView textView)
        {
            // Gone is used so that a blank line takes no space, and null or whitespace-only text
            // counts as blank. Visibility is set both ways on every call because recycled views
            // keep their earlier state.
            textView.Visibility = string.IsNullOrWhiteSpace(textView.Text) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
