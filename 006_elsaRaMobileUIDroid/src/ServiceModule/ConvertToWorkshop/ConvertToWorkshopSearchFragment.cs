/*
 * Supplies the item number prompt and the row layout for the generic search fragment. BindList
 * binds the controller's results, and GetView draws each StockItemServiceRecord as three lines.
 */
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.ConvertToWorkshop;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.Search.MVVMSearch;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ConvertToWorkshop
{
    /// <summary>
    /// Search by item number or barcode; each row is one service or repair record of the item.
    /// </summary>
    internal class ConvertToWorkshopSearchFragment : MVVMSearchFragment<ConvertToWorkshopSearchController, StockItemServiceRecord>
    {
        protected override string SearchForText => Resources.GetString(Resource.String.ItemNumber);

        protected override void BindList()
        {
            // Rebinds the list to the controller's current results, each row drawn by GetView.
            ListAdapter = controller.Results.GetAdapter(GetView);
        }

        private View GetView(int position, StockItemServiceRecord item, View view)
        {
            // A recycled view is reused and only its texts are replaced; a new one is inflated
            // without a parent.
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.basic_list_item_2_line, null);
            }

            // Lines show item number and description, then record type and description, then depot
            // and quantity.
            view.FindViewById<TextView>(Resource.Id.txtFirstLine).Text = string.Format("{0} - {1}", item.ItemNo, item.ItemDesc1);
            view.FindViewById<TextView>(Resource.Id.txtSecondLine).Text = string.Format("{0} {1}", item.Type, item.SRDescription);
            view.FindViewById<TextView>(Resource.Id.txtThirdLine).Text = string.Format("{0} {1}", item.Depot, item.Qty);

            return view;
        }
    }
}
