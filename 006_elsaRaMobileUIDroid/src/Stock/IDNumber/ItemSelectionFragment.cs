/*
 * A search list of candidate items for a barcode. BindList adapts controller.Results row by row
 * through GetAdapter. SetUpControls shows the controller's barcode in a text view and binds the
 * two together.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Stock.IDNumber;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.Search.MVVMSearch;
using GalaSoft.MvvmLight.Helpers;

namespace elsaRa.Mobile.UI.Droid.Stock.IDNumber
{
    class ItemSelectionFragment : MVVMSearchFragment<ItemSelectionController, NFCBarcodeItemSearchResult>
    {
        private TextView txtBarcode;

        public override int ViewId => Resource.Layout.ItemSelectionFragment;

        /// <summary>
        /// Inflates a row only when no recycled view is passed. The name field shows the item
        /// number, the serial field shows the description and the owner field shows the barcode.
        /// </summary>
        private View GetAdapter(int position, NFCBarcodeItemSearchResult item, View view)
        {
            if (view == null)
                view = Activity.LayoutInflater.Inflate(Resource.Layout.ItemSearchItemView, null);

            view.FindViewById<TextView>(Resource.Id.txtName).Text = item.ItemNumber;
            view.FindViewById<TextView>(Resource.Id.txtSerialNumber).Text = item.ItemDesc;
            view.FindViewById<TextView>(Resource.Id.txtOwner).Text = item.Barcode;

            return view;
        }

        protected override string SearchForText => Resources.GetString(Resource.String.BarcodeMatches);

        protected override void BindList()
        {
            ListAdapter = controller.Results.GetAdapter<NFCBarcodeItemSearchResult>(GetAdapter);
        }

        protected override void SetUpControls()
        {
            base.SetUpControls();

            txtBarcode = view.FindViewById<TextView>(Resource.Id.txt_idnumber);
            // The current barcode is written directly as well as through the binding added below.
            txtBarcode.Text = controller.Barcode;

            // MVVM Light's default one-way mode means edits in the text view do not flow back to
            // controller.Barcode.
            bindings.Add(
                this.SetBinding(() => controller.Barcode, () => txtBarcode.Text));
        }
    }
}
