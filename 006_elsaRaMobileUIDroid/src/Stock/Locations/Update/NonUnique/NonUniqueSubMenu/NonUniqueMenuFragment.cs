/*
 * Shows the non-unique submenu as a grid and opens the matching editor when an entry is tapped.
 * Init must supply the controller before OnActivityCreated, which builds the adapter from
 * controller.FormState.SingleLocationMenu. A tap reads the tapped item's Type from the adapter's
 * menu. It then forwards controller.SerializedStockItem under "StockDataKey" to either the update
 * editor or the new-location editor.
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
    using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update.NonUnique.NonUniqueSubMenu;
    using elsaRa.Mobile.UI.Droid.Menu;

    class NonUniqueMenuFragment : MenuFragmentBase
    {
        NonUniqueMenuController controller;
        NonUniqueMenuAdapter adapter;

        public string Title { get; set; }

        /// <summary>
        /// A null argument is ignored, so any controller set earlier is kept.
        /// </summary>
        public virtual void Init(NonUniqueMenuController controller)
        {
            if (controller != null)
                this.controller = controller;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Runs after the base call so that gridview, which this class does not declare, can be
            // used; it needs Init to have set the controller.
            this.adapter = new NonUniqueMenuAdapter(this.Activity, this.controller.FormState.SingleLocationMenu);
            this.gridview.Adapter = adapter;
        }

        protected override void Gridview_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The position indexes the same menu the adapter shows; types other than Update and
            // New do nothing.
            switch (this.adapter.Menu.Items[e.Position].Type)
            {
                case NonUniqueMenuItemType.Update:
                    Intent nonUnique = new Intent(this.Activity, typeof(UpdateNonUniqueLocationActivity));
                    nonUnique.PutExtra("StockDataKey", this.controller.SerializedStockItem);
                    StartActivity(nonUnique);
                    break;
                case NonUniqueMenuItemType.New:
                    Intent newNonUnique = new Intent(this.Activity, typeof(UpdateNewNonUniqueLocationActivity));
                    newNonUnique.PutExtra("StockDataKey", this.controller.SerializedStockItem);
                    StartActivity(newNonUnique);
                    break;
            }
        }
    }
}
