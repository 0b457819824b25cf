/*
 * Adapter that turns a NonUniqueMenu's Items into cells, each with a title and an icon chosen by
 * item type. Count, the indexer and GetView all read Menu.Items directly, so assigning the public
 * Menu property swaps the data source. No change notification is raised here.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using static elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update.NonUnique.NonUniqueSubMenu.NonUniqueMenuFormState;

namespace elsaRa.Mobile.UI.Droid.Stock.Locations.Update.NonUnique.NonUniqueSubMenu
{
    public class NonUniqueMenuAdapter : BaseAdapter<NonUniqueMenuItem>
    {
        /// <summary>
        /// Menu must be non-null before the view asks for the count.
        /// </summary>
        public override int Count => Menu.Items.Count;
        public NonUniqueMenu Menu { get; set; }
        protected Activity Context { get; set; }

        public override NonUniqueMenuItem this[int position] => Menu.Items[position];

        public NonUniqueMenuAdapter(Activity context, NonUniqueMenu menu)
        {
            Context = context;
            Menu = menu;
        }

        public override long GetItemId(int position) => 0;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses convertView when one is supplied and otherwise inflates ListItem_MenuItem;
            // the title, icon and row_selector background are set on every call so recycled cells
            // show the right item.
            var view = convertView ?? Context.LayoutInflater.Inflate(Resource.Layout.ListItem_MenuItem, null);
            var formState = this.Menu.Items[position];

            view.FindViewById<TextView>(Resource.Id.Menu_Text).Text = formState.Title;
            view.FindViewById<ImageView>(Resource.Id.Menu_Image).SetImageResource(this.GetIcon(formState.Type));
            view.SetBackgroundResource(Resource.Drawable.row_selector);
            return view;
        }

        /// <summary>
        /// Maps Update to marker_blue and New to icons_tablet; any other type falls back to the
        /// attention drawable.
        /// </summary>
        protected int GetIcon(NonUniqueMenuItemType type)
        {
            switch (type)
            {
                case NonUniqueMenuItemType.Update:
                    return Resource.Drawable.marker_blue;
                case NonUniqueMenuItemType.New:
                    return Resource.Drawable.icons_tablet;
                default:
                    return Resource.Drawable.attention;
            }
        }
    }
}
