/*
 * Styles list screens. One helper removes a list fragment's dividers and sets the screen
 * background colour; the other picks a bordered background for a row from its position in the
 * adapter.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace elsaRa.Mobile.UI.Droid.Support
{
    class ListHelper
    {
        internal static void SetupAndroidListFragment(ListFragment fragment, View view)
        {
            fragment.ListView.Divider = null;
            view.SetBackgroundColor(fragment.Resources.GetColor(Resource.Color.ScreenBackgroundColour));
        }

        internal static void SetItemBackground(BaseAdapter adapter, int position, View view)
        {
            // Checked first so that a single-row list gets a full border. For example, with Count
            // 3, position 0 gets the top drawable, 2 the bottom and 1 the middle.
            if (adapter.Count == 1)
                view.SetBackgroundResource(Resource.Drawable.ListBorderAll);
            else if (position == 0)
                view.SetBackgroundResource(Resource.Drawable.ListBorderTop);
            else if (position == (adapter.Count - 1))
                view.SetBackgroundResource(Resource.Drawable.ListBorderBottom);
            else
                view.SetBackgroundResource(Resource.Drawable.ListBorderMiddle);
        }
    }
}
