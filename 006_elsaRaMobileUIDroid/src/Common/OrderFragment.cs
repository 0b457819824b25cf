/*
 * Shows a sales-order search box and the header of the order that the IOrderSearch controller has
 * loaded. The host supplies the controller through Init after OnActivityCreated. Init subscribes
 * once per controller, connects the search view and its barcode button, and fills the labels.
 * Results from the barcode scanner and the advanced search screen return through OnActivityResult
 * and are fed into the search view. The search changes the controller, and its FormStateChanged
 * then refreshes the labels on the UI thread.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.UI.Droid.NfcSupport;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;

namespace elsaRa.Mobile.UI.Droid.Common
{
    /// <summary>
    /// The order tab: a sales order search and the loaded order's header (account, delivery, status).
    /// </summary>
    internal class OrderFragment : SearchFragmentBase<SearchOrder>
    {
        public const string FragmentTag = "OrderFragment";
        /// <summary>
        /// These two request codes tell OnActivityResult which screen answered, so they must
        /// differ.
        /// </summary>
        const int BarcodeRequestCode = 1;
        const int AdvancedSearchRequestCode = 2;

        IOrderSearch controller;
        TextView lblOrder;
        TextView lblAccount;
        TextView lblDelivery;
        TextView lblStatus;

        public void Init(IOrderSearch controller)
        {
            // The handlers are attached only for a new controller, so repeating Init does not add
            // duplicate handlers.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
                this.controller.ShowAdvancedSearchOrder += controller_ShowAdvancedSearchOrder;
            }

            // serItem is assigned in OnCreateView, so Init expects the view to exist already.
            serItem.Initialize(controller);
            serItem.BtnBarcode.SetupScanner(this, BarcodeRequestCode);
            RefreshValues();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.OrderHeader, container, false);
            serItem = view.FindViewById<SearchOrder>(Resource.Id.serOrder);
            lblOrder = view.FindViewById<TextView>(Resource.Id.lblOrder);
            lblAccount = view.FindViewById<TextView>(Resource.Id.lblOrderAccount);
            lblDelivery = view.FindViewById<TextView>(Resource.Id.lblOrderDelivery);
            lblStatus = view.FindViewById<TextView>(Resource.Id.lblOrderStatus);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            (Activity as Interfaces.IFragmentActivity)?.InitializeFragment(this);
        }

        public override void OnStart()
        {
            base.OnStart();

            // An order handed over by the opening screen (stock info) is looked up once.
            string orderNo = Activity.Intent.GetStringExtra("OrderNumber");
            // Removing the extra right after reading it stops a later OnStart, for example after
            // returning from the scanner, from searching for the same order again.
            Activity.Intent.RemoveExtra("OrderNumber");
            if (!string.IsNullOrWhiteSpace(orderNo))
            {
                serItem.Search(orderNo);
            }
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == BarcodeRequestCode)
            {
                // The scanner result goes to the barcode button's own handler, and the method
                // returns so the base class never sees it.
                serItem.BtnBarcode.HandleBarcode(resultCode, data);
                return;
            }

            if (requestCode == AdvancedSearchRequestCode)
            {
                // A cancelled advanced search does nothing; on Ok, the order number chosen under
                // ResultKey is searched as if it had been typed.
                if (resultCode == Result.Ok)
                {
                    serItem.Search(data.GetStringExtra(SalesOrderSearchActivity.ResultKey));
                }
                return;
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowAdvancedSearchOrder -= controller_ShowAdvancedSearchOrder;
            }
        }

        void controller_ShowAdvancedSearchOrder(object sender, ShowAdvancedSearchEventArgs e)
        {
            // When the controller asks for an advanced search, the search screen is opened with
            // the current text and filter, and its answer comes back under
            // AdvancedSearchRequestCode.
            Activity?.RunOnUiThread(() =>
            {
                var intent = new Intent(Activity, typeof(SalesOrderSearchActivity));
                intent.PutExtra(SalesOrderSearchActivity.SearchTextKey, e.SearchText);
                intent.PutExtra(SalesOrderSearchActivity.FilterKey, e.SearchFilter);
                StartActivityForResult(intent, AdvancedSearchRequestCode);
            });
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(RefreshValues);
        }

        void RefreshValues()
        {
            // RefreshValues can run from Init or from the event before the view is created, when
            // the labels are still null.
            if (controller == null || lblOrder == null)
            {
                return;
            }

            var order = controller.Order;
            // With no order loaded, every label is cleared. Otherwise delivery reads "name,
            // address" followed by the short date.
            lblOrder.Text = order == null ? string.Empty : order.OrderNo;
            lblAccount.Text = order == null ? string.Empty : $"{order.Acct} - {order.AcctName}";
            lblDelivery.Text = order == null ? string.Empty : $"{order.DelName}, {order.DelAddress} {order.DelDate.ToShortDateString()}";
            lblStatus.Text = order == null ? string.Empty : order.StatusName;
        }
    }
}
