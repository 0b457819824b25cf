/*
 * Binds unconfirmed fuel items to list rows, one row per item. Each row shows the item number
 * joined to the description, and the container number below it. The controller passed to the
 * constructor is not stored.
 */
using elsaRa.Mobile.AppBusinessServices.Stock.FuelManagement;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.Stock.FuelManagement
{
    using Android.App;
    using Android.Views;
    using Android.Widget;

    class UnconfirmedFuelAdapter : ModelAdapter<StockFuelUnconfirmedItems>
    {
        public UnconfirmedFuelAdapter(UnconfirmedFuelController controller, Activity context,
            List<StockFuelUnconfirmedItems> items) : base(context, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A new row is inflated on every call, and convertView is never reused.
            var view = cdt.LayoutInflater.Inflate(Resource.Layout.UnconfirmedFuelCell, null);

            var item = this[position];

            // For example, ItemNo "A1" and ItemDescription "Diesel" give the text "A1: Diesel".
            view.FindViewById<TextView>(Resource.Id.txtName).Text = item.ItemNo + ": " + item.ItemDescription;
            view.FindViewById<TextView>(Resource.Id.txtSerialNumber).Text = item.ContNo;

            // The row view carries the item number as its tag.
            view.Tag = item.ItemNo;

            return view;
        }
    }
}
