/*
 * Fills each row of the list of added items from the AddedItem at that position, using the
 * seqgroupadditem layout together with any recycled view the list passes in.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Allocation.AddItems
{
    /// <summary>
    /// The items added so far: item number, description and quantity.
    /// </summary>
    class AddItemAdapter : ModelAdapter<AddedItem>
    {
        public AddItemAdapter(Activity context, List<AddedItem> items) : base(context, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = GetLayout(convertView, Resource.Layout.seqgroupadditem);
            var item = this[position];
            view.FindViewById<TextView>(Resource.Id.itemnumbertext).Text = item.ItemNo;
            view.FindViewById<TextView>(Resource.Id.descriptiontext).Text = item.Description;
            // The N2 format gives two decimals with the current culture's group separators, so
            // 1234.5 shows as 1,234.50 in an English culture.
            view.FindViewById<TextView>(Resource.Id.quantitytext).Text = item.Quantity.ToString("N2");
            return view;
        }
    }
}
