/*
 * List adapter that shows each AccessoryListItem as a row from the ListItemAccessoryDrilldown
 * layout, filling in its item number and description.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.UI.Droid.AdapterBaseClasses
{
    internal class AccessoryDrillDownAdapter : AdapterBase<AccessoryListItem>
    {
        public AccessoryDrillDownAdapter(Activity context, List<AccessoryListItem> items)
            : base(context, items)
        {}

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Both text views are set on every call, so whatever row GetLayout returns shows only
            // the current item.
            View view = GetLayout(convertView, Resource.Layout.ListItemAccessoryDrilldown);
            AccessoryListItem item = this[position];
            view.FindViewById<TextView>(Resource.Id.txtItemNo).Text = item.ItemNo;
            view.FindViewById<TextView>(Resource.Id.txtDescription).Text = item.Description;
            return view;
        }
    }
}
