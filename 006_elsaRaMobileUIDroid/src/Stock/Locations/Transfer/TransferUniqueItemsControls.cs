/*
 * Gives the transfer screen lazily found controls: each property looks up its view on first use
 * and caches it. The content view must be set before first access. If FindViewById returns null,
 * the field stays null and the next access looks again.
 */
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Transfer;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Stock.Locations.Transfer
{
    abstract class TransferUniqueItemsControls : SimpleTypedActivityBase<TransferUniqueItemController>
    {
        private TextView txtNewLocation;
        private TextView txtCurentLocation;
        private Button btnSave;

        public TextView NewLocation => txtNewLocation ?? (txtNewLocation = FindViewById<TextView>(Resource.Id.txtNewLocation));

        public TextView CurrentLocation => txtCurentLocation ?? (txtCurentLocation = FindViewById<TextView>(Resource.Id.txtCurentLocation));

        public Button Save => btnSave ?? (btnSave = FindViewById<Button>(Resource.Id.btnSave));
    }
}
