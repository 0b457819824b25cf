/*
 * Shows the items of the record that a search controller has loaded, as one list tab for contracts
 * and one for sales orders. Each fragment waits for its host activity to call Init, which it
 * requests from OnActivityCreated through IFragmentActivity. Init subscribes to the controller's
 * FormStateChanged at most once per controller and builds a fresh adapter from the current items.
 * Each later change re-reads the items and pushes them into the adapter on the UI thread, and
 * OnDestroy unsubscribes. With no record or no items loaded, the list is empty rather than null.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;

namespace elsaRa.Mobile.UI.Droid.Common
{
    /// <summary>
    /// The items tab of a contract: the loaded contract's items in the controller's sort order.
    /// </summary>
    internal class ContractItemsListFragment : ListFragment
    {
        public const string FragmentTag = "ContractItemsListFragment";

        private IContractSearch<ContractItem> controller;
        private ContractItemsAdapter adapter;

        public void Init(IContractSearch<ContractItem> controller)
        {
            // Subscribing only when a different controller arrives means a repeated Init with the
            // same controller does not add a second handler, which would refresh the list twice
            // per change.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // The adapter is rebuilt on every Init, not only on a new subscription, so the list
            // matches the controller's current contract even when the controller is unchanged.
            adapter = new ContractItemsAdapter(Activity, GetItems());
            ListAdapter = adapter;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // After the base call, a host that implements IFragmentActivity is asked to initialise
            // this fragment; this is how Init receives its controller.
            base.OnActivityCreated(savedInstanceState);
            (Activity as Interfaces.IFragmentActivity)?.InitializeFragment(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribing keeps the controller from calling into a destroyed fragment.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private List<ContractItem> GetItems()
        {
            // A missing contract or a null Items list gives an empty list; otherwise the
            // controller decides the order through SortItems.
            return controller.Contract?.Items == null ? new List<ContractItem>() : controller.SortItems(controller.Contract.Items);
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // The event may arrive on another thread, so the update is posted to the UI thread;
            // the null checks cover a detached fragment and an event before Init.
            Activity?.RunOnUiThread(() => adapter?.UpdateItems(GetItems()));
        }

        private class ContractItemsAdapter : ModelAdapter<ContractItem>
        {
            public ContractItemsAdapter(Activity context, List<ContractItem> items) : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = this[position];
                var view = GetLayout(convertView, Resource.Layout.listitem_twoline);
                // Each row shows "ItemNo - Description", then the localised Quantity label
                // followed by Qty, then the name of the Status value.
                view.FindViewById<TextView>(Resource.Id.Text1).Text = $"{item.ItemNo} - {item.Description}";
                view.FindViewById<TextView>(Resource.Id.Text2).Text = $"{cdt.GetString(Resource.String.Quantity)} {item.Qty}";
                view.FindViewById<TextView>(Resource.Id.Text3).Text = item.Status.ToString();
                return view;
            }
        }
    }

    /// <summary>
    /// The items tab of a sales order: the loaded order's items.
    /// </summary>
    internal class OrderItemsListFragment : ListFragment
    {
        public const string FragmentTag = "OrderItemsListFragment";

        private IOrderSearch controller;
        private OrderItemsAdapter adapter;

        public void Init(IOrderSearch controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            adapter = new OrderItemsAdapter(Activity, GetItems());
            ListAdapter = adapter;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            (Activity as Interfaces.IFragmentActivity)?.InitializeFragment(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private List<AppBusinessServices.Models.OrderItem> GetItems()
        {
            // Unlike contracts, order items are shown in the order the controller holds them, with
            // no sorting.
            return controller.Order?.Items ?? new List<AppBusinessServices.Models.OrderItem>();
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(() => adapter?.UpdateItems(GetItems()));
        }

        private class OrderItemsAdapter : ModelAdapter<AppBusinessServices.Models.OrderItem>
        {
            public OrderItemsAdapter(Activity context, List<AppBusinessServices.Models.OrderItem> items) : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = this[position];
                var view = GetLayout(convertView, Resource.Layout.listitem_twoline);
                view.FindViewById<TextView>(Resource.Id.Text1).Text = $"{item.ItemNo} - {item.Description}";
                view.FindViewById<TextView>(Resource.Id.Text2).Text = $"{cdt.GetString(Resource.String.Quantity)} {item.Quantity}";
                // The third line shows the item's location instead of a status.
                view.FindViewById<TextView>(Resource.Id.Text3).Text = item.Location;
                return view;
            }
        }
    }
}
