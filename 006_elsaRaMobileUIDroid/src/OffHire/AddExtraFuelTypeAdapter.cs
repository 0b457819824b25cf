/*
 * Binds StockFuelItems to list rows that show the item number and description. Each row's Tag
 * holds the ItemNo, which the fragment's click handler uses to find the chosen item.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.AppBusinessServices.OffHire.AddFuel;
using System.Collections.Generic;


namespace elsaRa.Mobile.UI.Droid.OffHire
{
    internal class AddExtraFuelTypeAdapter : ModelAdapter<StockFuelItems>
    {
        /// <summary>
        /// The controller argument is accepted but not kept; only the context and items go to the
        /// base adapter.
        /// </summary>
        public AddExtraFuelTypeAdapter(AddExtraFuelTypeController controller, Activity context, List<StockFuelItems> items)
            : base(context, items)
        {

        }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
            // A new row is inflated on every call; convertView is not reused.
            var view = cdt.LayoutInflater.Inflate(Resource.Layout.ListViewRowSearch2, null);
            

            var item = this[position];

            view.FindViewById<TextView>(Resource.Id.TextView1).Text = item.ItemNo;
            view.FindViewById<TextView>(Resource.Id.TextView22).Text = item.ItemDescription;


            // OnListItemClick in AddExtraFuelTypeFragment reads this tag to find the item, so
            // ItemNo should be unique within the list.
            view.Tag = item.ItemNo;

			return view;
		}
    }
}
