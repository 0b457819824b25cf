/*
 * Binds each Printer to a list row that shows its address, name and model. Rows use the
 * ListItem_ZebraPrinter layout.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.PrintTags;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using System.Collections.Generic;
using static Android.Widget.AdapterView;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.PrintTags
{
    class PrinterAdapter : ModelAdapter<Printer>
    {
        public PrinterAdapter(Android.App.Activity context, List<Printer> items)
            : base(context, items)
        {
        }

        /// <summary>
        /// convertView is passed to GetLayout together with the layout id. The three labels are
        /// then filled from the printer at position: address in lblCommunication, Name in
        /// lblFriendlyName and Model in lblModelName.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Printer printer = this[position];
            View view = GetLayout(convertView, Resource.Layout.ListItem_ZebraPrinter);
            TextView lblCommunication = view.FindViewById<TextView>(Resource.Id.lblCommunication);
            TextView lblFriendlyName = view.FindViewById<TextView>(Resource.Id.lblFriendlyName);
            TextView lblModelName = view.FindViewById<TextView>(Resource.Id.lblModelName);

            lblCommunication.Text = printer.Address;
            lblFriendlyName.Text = printer.Name;
            lblModelName.Text = printer.Model;

            return view;
        }
    }
}
