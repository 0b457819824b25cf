/*
 * Feeds a spinner whose rows show a colour swatch beside a colour name. The names and colours are
 * parallel lists matched by position. Both the closed spinner and its drop-down use the same row
 * builder. Only the names go to the base ArrayAdapter, so the row count comes from the names list.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.UI.Droid.Utilities;

using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.UI.Droid.AdapterBaseClasses
{
    public class ColourSpinnerAdapter : ArrayAdapter<string>
    {
        private Context context;

        private IList<string> colourNames;

        private IList<decimal> colours;

        private LayoutInflater layoutInflater;

        /// <summary>
        /// The text view resource id is only handed to the base class. The rows built here use
        /// spinner_item instead.
        /// </summary>
        public ColourSpinnerAdapter(Context context, int txtViewResourceId, IList<string> colourNames, IList<decimal> colours) : base(context, txtViewResourceId, colourNames)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));

            this.colourNames = colourNames ?? throw new ArgumentNullException(nameof(colourNames));
            this.colours = colours ?? throw new ArgumentNullException(nameof(colours));
            this.layoutInflater = LayoutInflater.FromContext(context);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return this.GetCustomView(position, convertView, parent);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return this.GetCustomView(position, convertView, parent);
        }

        public View GetCustomView(int position, View convertView, ViewGroup parent)
        {
            // A new row is inflated on every call and convertView is ignored. Passing false
            // attaches nothing and only uses the parent for layout parameters.
            View row = layoutInflater.Inflate(Resource.Layout.spinner_item, parent, false);
            var colourView = row.FindViewById<View>(Resource.Id.item_colour);

            // The colours list must be at least as long as the names list. Otherwise a valid
            // position overruns it here.
            var colour = ColourConverter.ConvertDecimalToColor(colours[position]);
            colourView.SetBackgroundColor(colour);

            var textView = row.FindViewById<TextView>(Resource.Id.colour_name);
            textView.Text = colourNames[position];

            return row;
        }
    }
}
