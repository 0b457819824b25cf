/*
 * Shows the orders linked to a stock item as a list, fed by a StockInfoController that the host
 * activity supplies. Once the activity is created, the fragment asks the host through
 * IFragmentActivity.InitializeFragment to call Init. Init subscribes to the controller's events
 * and binds an adapter over State.CurrentOrders. FormStateChanged and OrdersLoaded both refresh
 * the adapter on the UI thread, and OnDestroy removes those subscriptions. Tapping a row opens the
 * hire or the sale enquiry screen, chosen by the order type and the product type.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.UI.Droid;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Enquiry;
using elsaRa.Mobile.Core.Enquiry;
using Android.Content;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Enquiry
{
    internal class StockOrdersFragment : ListFragment
    {
        public const string FragmentTag = "StockOrdersFragment";

        private StockInfoController controller;
        private OrdersAdapter adapter;

        public void Init(StockInfoController controller)
        {
            // Events are hooked only when the controller changes, so calling Init again with the
            // same controller does not subscribe twice; the adapter, however, is rebuilt on every
            // call.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += OnOrdersUpdated;
                this.controller.OrdersLoaded += OnOrdersUpdated;
            }

            adapter = new OrdersAdapter(Activity, this.controller.State.CurrentOrders);
            this.ListAdapter = adapter;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.StockInfoOrdersFragment, container, false);
            // The layout's progress bar is hidden and its no-data text cleared here; nothing in
            // this class shows them again.
            view.FindViewById(Resource.Id.ProgressBar).Visibility = ViewStates.Gone;
            view.FindViewById<TextView>(Resource.Id.txtNoData).Text = string.Empty;

            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // This call is what leads the host to call Init; a host that does not implement
            // IFragmentActivity leaves the list without an adapter.
            if (Activity is IFragmentActivity)
            {
                ((IFragmentActivity)Activity).InitializeFragment(this);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -= OnOrdersUpdated;
                controller.OrdersLoaded -= OnOrdersUpdated;
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var item = adapter[position];
            // Rows whose type is neither Contract nor SalesOrder do nothing when tapped.
            switch (item.Type)
            {
                case StockItemOrder.OrderType.Contract:
                    StartContractActivty(item.OrderNo);
                    break;
                case StockItemOrder.OrderType.SalesOrder:
                    StartOrderActivity(item.OrderNo);
                    break;
            }
            
        }

        private void StartContractActivty(string contNo)
        {
            // The hire enquiry screen receives the number under the ContractNumber extra.
            Intent newActivity = new Intent(Activity, typeof(HireEnquiryActivity));
            newActivity.PutExtra("ContractNumber", contNo);
            StartActivity(newActivity);
        }

        private void StartOrderActivity(string orderNo)
        {
            // For the ID product type, sales orders also open in the hire enquiry screen, with the
            // order number passed as the contract number.
            if (SessionLocator.GetSession(false).AppSettings.ProductType == MobileOptions.ElsaRaProductVersionEnum.ID)
            {
                StartContractActivty(orderNo);
                return;
            }

            // For other product types the sale enquiry screen gets the number as the OrderNumber
            // extra.
            Intent newActivity = new Intent(Activity, typeof(SaleEnquiryActivity));
            newActivity.PutExtra("OrderNumber", orderNo);
            StartActivity(newActivity);
        }


        private void OnOrdersUpdated(object sender, EventArgs e)
        {
            // A fragment that is not attached has no Activity, and the refresh is then skipped.
            if (Activity != null)
            {
                // The list is re-read from the controller state on each event; the event arguments
                // carry nothing used here.
                Activity.RunOnUiThread(() => adapter.UpdateItems(controller.State.CurrentOrders));
            }
        }

        private class OrdersAdapter : ModelAdapter<StockItemOrder>
        {
            public OrdersAdapter(Activity context, List<StockItemOrder> items) 
                : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = this[position];

                View view = convertView;
                // Recycled rows are reused as they are; a new row is inflated only when none is
                // offered.
                if (view == null)
                {
                    view = context.LayoutInflater.Inflate(Resource.Layout.ListItem_StockInfoOrder, null);
                }

                var titleText = view.FindViewById<TextView>(Resource.Id.txtOrder_Title);
                var details1 = view.FindViewById<TextView>(Resource.Id.txtOrder_Details1);
                var details2 = view.FindViewById<TextView>(Resource.Id.txtOrder_Details2);

                titleText.Text = item.Title;
                details1.Text = item.Details;
                details2.Text = item.Details2;

                // Visibility is set both ways because a recycled row may still be Gone from an
                // earlier item; blank or whitespace details collapse, so a row with only a title
                // shows a single line.
                SetTextVisibility(details1);
                SetTextVisibility(details2);

                return view;
            }

            private void SetTextVisibility(TextView textView)
            {
                if (string.IsNullOrWhiteSpace(textView.Text))
                {
                    textView.Visibility = ViewStates.Gone;
                    return;
                }

                textView.Visibility = ViewStates.Visible;
            }
        }
    }
}
