/*
 * A grid of location menu items. Init stores the controller, OnActivityCreated builds the adapter
 * from controller.FormState.SingleLocationMenu, and a click on an item opens the matching screen.
 * Init must run with a non-null controller before OnActivityCreated.
 */
using Android.App;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Stock.Locations.SubMenu;
using static elsaRa.Mobile.AppBusinessServices.Stock.Locations.SubMenu.LocationMenuFormState;
using elsaRa.Mobile.UI.Droid.Menu;
using elsaRa.Mobile.UI.Droid.Stock.Locations.Transfer;
using elsaRa.Mobile.UI.Droid.Stock.Locations.Update;

namespace elsaRa.Mobile.UI.Droid.Stock.Locations.SubMenu
{
    class LocationMenuFragment : MenuFragmentBase
    {
        private LocationMenuController controller;

        public string Title { get; set; }

        private LocationMenuAdapter adapter;

        public virtual void Init(LocationMenuController controller)
        {
            // A null controller is ignored and leaves any earlier controller in place.
            if (controller == null) return;
            this.controller = controller;
        }

        protected override void Gridview_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Only Update and Transfer open a screen; a click on any other type
            // does nothing.
            var menuItem = adapter.Menu.Items[e.Position];
            if (menuItem.Type == LocationMenuItemType.Update)
                Activity.StartActivity(typeof(ItemSearchActivity));
            else if (menuItem.Type == LocationMenuItemType.Transfer)
                Activity.StartActivity(typeof(TransferUniqueItemsActivity));
        }

        public override void OnActivityCreated(Android.OS.Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // If Init has not supplied a controller, reading controller.FormState here throws
            // NullReferenceException.
            adapter = new LocationMenuAdapter(Activity, controller.FormState.SingleLocationMenu);
            gridview.Adapter = adapter;
        }
    }
}
