/*
 * Base class that gives update screens typed access to their shared controls. Each property finds
 * its view by id on first access and caches it in a field. Because of this, the properties depend
 * on the subclass having called SetContentView with a layout that contains these ids.
 */
using Android.Widget;

using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Barcode;
using elsaRa.Mobile.AppBusinessServices.Stock.Locations.Update;

namespace elsaRa.Mobile.UI.Droid.Stock.Locations.Update.Unique
{
    abstract class UpdateUniqueLocationControls : SimpleTypedActivityBase<UpdateLocationControllerBase>
    {
        private TextView txtItemDetails;
        private TextView txtNewLocation;
        private TextView txtCurentLocation;
        private BarcodeButton btnBarcodeButton;
        private Button btnSave;

        /// <summary>
        /// A null lookup is not cached, so a later access tries again once the layout has been set.
        /// </summary>
        public TextView ItemDetails => txtItemDetails ?? (txtItemDetails = FindViewById<TextView>(Resource.Id.ItemDetails));
        public TextView Location => txtNewLocation ?? (txtNewLocation = FindViewById<TextView>(Resource.Id.EditText_Location));
        public TextView CurrentLocation => txtCurentLocation ?? (txtCurentLocation = FindViewById<TextView>(Resource.Id.CurrentLocation));
        public BarcodeButton Barcode => btnBarcodeButton ?? (btnBarcodeButton = FindViewById<BarcodeButton>(Resource.Id.btn_barcode));
        public Button Save => btnSave ?? (btnSave = FindViewById<Button>(Resource.Id.SaveBtn));
    }
}
