/*
 * Binds depot transfer items to list rows for a read-only allocated view, where each row shows
 * item number, description and quantity, and the button-list column is hidden. Rows are recycled
 * from convertView when one is given and otherwise inflated from the checklist layout, and a
 * shared helper sets each row's background by its position.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.CommonData.Models;
using Android.Graphics;
using elsaRa.Mobile.UI.Droid.Support;
using Android.Content;

namespace elsaRa.Mobile.UI.Droid
{
  class AllocatedItemsAdapter : ModelAdapter<DepotTransferItem>
  {
    public AllocatedItemsAdapter(Android.App.Activity context, List<DepotTransferItem> items) : base(context, items)
    {

    }

    public override View GetView(int position, View convertView, ViewGroup parent)
    {
      View rowView = convertView;

      if(rowView == null)
      {
        rowView = context.LayoutInflater.Inflate(Resource.Layout.AllocateCheckListItem, null);
      }

      DepotTransferItem item = this[position];
      // Quantity is read through Value and converted to double so the count prints with the
      // default number format.
      double orderQty = (double)(item.Quantity.Value);

      // Allocated Layout
      rowView.FindViewById<TextView>(Resource.Id.item_col_booking).Text = item.ItemNo;
      rowView.FindViewById<TextView>(Resource.Id.item_col_desc).Text = item.Desc;
      rowView.FindViewById<TextView>(Resource.Id.item_col_qty_allocated).Text = orderQty.ToString();
      rowView.FindViewById<TextView>(Resource.Id.item_col_button_list).Visibility = ViewStates.Gone;
      

      ListHelper.SetItemBackground(this, position, rowView);
      return rowView;
    }

  }
}
