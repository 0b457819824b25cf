/*
 * Shows each template line of the assembly as a row with its item number and its progress as
 * composed/required. The badge is green when the line is complete and orange otherwise. The
 * fragment creates a new adapter over controller.Template each time it resumes.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.ItemAssembly
{
    internal class ComposedItemAssemblyAdapter : AdapterBase<ComposedSubGroupCompositionItem>
    {
        internal ComposedItemAssemblyAdapter(Activity context, List<ComposedSubGroupCompositionItem> items)
            : base(context, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = GetLayout(convertView, Resource.Layout.TemporaryComposedItemAssemblyItemRow);

            var item = this[position];

            var number = view.FindViewById<TextView>(Resource.Id.txtItemNo);
            number.Text = item.ItemNumber;

            var total = view.FindViewById<TextView>(Resource.Id.total);
            // Both values are cast to int, so fractions are dropped: 1.5 composed of 3 shows
            // "1/3".
            total.Text = $"{(int)item.TotalComposed}/{(int)item.Quantity}";
            total.SetTextColor(new Color((int)context.Resources.GetColor(Android.Resource.Color.White)));
            // Green needs an exact match, so both 2 of 3 and 4 of 3 show orange.
            total.SetBackgroundResource(item.TotalComposed == item.Quantity ? Resource.Drawable.bg_green_trans : Resource.Drawable.bg_orange_trans);
            return view;
        }
    }
}
