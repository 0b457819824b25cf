/*
 * Location sub-menu. The activity creates the controller, adds LocationMenuFragment to the content
 * area unless a fragment with its tag already exists, and passes the controller through
 * InitializeFragment. LocationMenuAdapter draws each menu item as a cell with a title and an icon
 * chosen by item type. The fragment takes the menu from the controller and shows it through this
 * adapter.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Stock.Locations.SubMenu;
using static elsaRa.Mobile.AppBusinessServices.Stock.Locations.SubMenu.LocationMenuFormState;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Menu;
using elsaRa.Mobile.UI.Droid.Stock.Locations.Transfer;
using elsaRa.Mobile.UI.Droid.Stock.Locations.Update;

namespace elsaRa.Mobile.UI.Droid.Stock.Locations.SubMenu
{
    [Activity]
    class LocationMenuActivity : MenuActivityBase<LocationMenuController>, IFragmentActivity
    {
        /// <summary>
        /// The same tag is used to find an existing fragment and to add a new one. A recreated
        /// activity therefore finds the restored fragment instead of adding a second one.
        /// </summary>
        protected string FragmentTag => "LocationMenuFragment";

        /// <summary>
        /// The cast throws InvalidCastException for any fragment that is not a
        /// LocationMenuFragment.
        /// </summary>
        public void InitializeFragment(Android.App.Fragment fragment)
        {
            ((LocationMenuFragment)fragment).Init(controller);
        }

        protected override LocationMenuController BuildController()
        {
            return new LocationMenuController();
        }

        /// <summary>
        /// A fragment is added only when the lookup by tag finds none.
        /// </summary>
        protected override void BuildFragment()
        {
            var menuFragment = FragmentManager.FindFragmentByTag(FragmentTag);
            if (menuFragment == null)
            {
                menuFragment = new LocationMenuFragment();

                var ft = FragmentManager.BeginTransaction();
                // The fragment goes into the activity's root content view, so no layout file is
                // needed.
                ft.Add(Android.Resource.Id.Content, menuFragment, FragmentTag);
                ft.Commit();
            }
        }
    }

    /// <summary>
    /// Count, the indexer and GetView all read Menu.Items live, so assigning a new Menu changes
    /// what the adapter reports.
    /// </summary>
    class LocationMenuAdapter : BaseAdapter<LocationMenuItem>
    {
        public LocationMenuAdapter(Activity context, LocationMenu menu)
        {
            Context = context;
            Menu = menu;
        }

        public override int Count => Menu.Items.Count;
        public LocationMenu Menu { get; set; }
        protected Activity Context { get; set; }

        public override LocationMenuItem this[int position] => Menu.Items[position];

        public override long GetItemId(int position)
        {
            // Every row reports id 0, so ids cannot tell items apart.
            return 0;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            // A recycled view is reused when given. Otherwise a new cell is inflated.
            var view = convertView ?? Context.LayoutInflater.Inflate(Resource.Layout.LocationMenuCell, null);

            var item = Menu.Items[position];
            view.FindViewById<TextView>(Resource.Id.txtItemTitle).Text = item.Title;
            view.FindViewById<ImageView>(Resource.Id.imCellHeading).SetImageResource(GetIcon(item.Type));

            // The background is set on every call, including on reused views.
            view.SetBackgroundResource(Resource.Drawable.clickable_background_light);


            return view;
        }

        /// <summary>
        /// Any type other than Update or Transfer falls back to the third icon.
        /// </summary>
        private int GetIcon(LocationMenuItemType type)
        {
            switch (type)
            {
                case LocationMenuItemType.Update:
                    return Resource.Drawable.ic_R_ACT_0005;
                case LocationMenuItemType.Transfer:
                    return Resource.Drawable.ic_R_COL_0010;
                default:
                    return Resource.Drawable.ic_R_ACT_0006;
            }
        }
    }
}
