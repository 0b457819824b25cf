/*
 * List adapter for depot transfer items. Each row shows the item number and description, the
 * quantity, and an underlined background.
 */
namespace elsaRa.Mobile.UI.Droid.DepotTransfers.Allocation.AddItems
{
	using Android.App;
	using Android.Views;
	using Android.Widget;
	using elsaRa.Mobile.CommonData.Models;
	using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
	using System.Collections.Generic;

	internal class AddedItemsAdapter : ModelAdapter<DepotTransferItem>
	{
		public AddedItemsAdapter(Activity context, List<DepotTransferItem> items) :
			base(context, items)
		{
		}

		/// <summary>
		/// Reuses convertView when given and inflates a new row only when it is null. The first
		/// label joins number and description with a space, e.g. A100 and Drill give A100 Drill.
		/// The status field is hidden on every row.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView;
			if (view == null)
			{
				view = this.context.LayoutInflater.Inflate(Resource.Layout.CompletedItemsListRow, null);
			}

			var transferItem = this[position];

			var lblItemNo = view.FindViewById<TextView>(Resource.Id.txtItemNo);
			lblItemNo.Text = string.Format("{0} {1}", transferItem.ItemNo, transferItem.Desc);

			var lblQuantity = view.FindViewById<TextView>(Resource.Id.txtQuantity);
			lblQuantity.Text = transferItem.Quantity.ToString();

			TextView txtStatus = view.FindViewById<TextView>(Resource.Id.txtStatus);
			txtStatus.Visibility = ViewStates.Gone;
			
			view.SetBackgroundResource(Resource.Drawable.underline_background);
			return view;
		}
	}
}
