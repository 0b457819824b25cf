using System.Collections.Generic;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Stock.Meter
{
	using Android.App;
	using Android.Views;
	using Android.Widget;

	/// <summary>
	/// Rows of an item's meter reading history: the reading and its date, then where it came from
	/// (source, contract and account when the reading was made on a contract).
	/// </summary>
	class MeterReadingAdapter : ModelAdapter<MeterReadingHistory>
	{
		public MeterReadingAdapter(Activity context, List<MeterReadingHistory> items) : base(context, items)
		{
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = GetLayout(convertView, Resource.Layout.list_item_two_lines);
			var item = this[position];

			view.FindViewById<TextView>(Resource.Id.txtItemTitle).Text = $"{item.MeterReading} - {item.ReadingDate.ToShortDateString()}";
			view.FindViewById<TextView>(Resource.Id.txtItemSubHeading).Text = AppendDetails(item.Source, true, null, item.ContNo);
			view.FindViewById<TextView>(Resource.Id.txtItemSubHeading2).Text = AppendDetails(item.AccountNumber, true, null, item.AccountName);
			return view;
		}
	}
}
