/*
 * Shows every item of the controller's current depot transfer as a list, one row per item. Init
 * binds the fragment to an AllocationControllerBase, builds the adapter from the transfer's items
 * and subscribes to FormStateChanged. On each state change the adapter is refilled on the UI
 * thread, and OnDestroy removes the subscription. Rows for items that carry a DiRecId are
 * tab-indented and labelled as accessories, and numeric type and status codes are mapped to
 * display strings.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.DepotTransfers.Allocation
{
    internal class DepotTransferAllocationListFragment : ListFragment
    {
        public const string FragmentTag = "DepotTransferAllocationListFragment";

        private DepotTransferItemAdapter adapter;
        private AllocationControllerBase controller;

        /// <summary>
        /// Can run more than once; the adapter is rebuilt on every call, and the event handler is
        /// only attached when a different controller is passed.
        /// </summary>
        public void Init(AllocationControllerBase controller)
        {
            // Comparing with the stored controller avoids attaching the same handler twice when
            // Init is repeated with the same controller, which would refresh the list twice per
            // change.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
            }

            // GetItems never returns null, so the adapter is created even before the transfer or
            // its item list exists.
            this.adapter = new DepotTransferItemAdapter(Activity, GetItems());
            ListAdapter = this.adapter;
            RefreshState();
        }

        private void RefreshState()
        {
            // When the transfer or its item list is missing, the adapter keeps whatever it was
            // built with in Init.
            if (controller.State.DepotTransfer == null || controller.State.DepotTransfer.DepotTransferAllItems == null)
                return;
            adapter.UpdateItems(controller.State.DepotTransfer.DepotTransferAllItems);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ListHelper.SetupAndroidListFragment(this, view);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Activities that implement IFragmentActivity get the chance to initialise this
            // fragment once the activity exists, which is where Init can be called.
            if (this.Activity is IFragmentActivity)
                ((IFragmentActivity)this.Activity).InitializeFragment(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Guards against a fragment that was destroyed before Init ever supplied a controller.
            if (this.controller != null)
            {
                this.controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Activity is null once the fragment is detached, and the event may still fire then,
            // so the update is skipped.
            if (Activity != null)
            {
                // The event can be raised off the UI thread, and adapter changes must happen on
                // the UI thread.
                Activity.RunOnUiThread(
                    () =>
                    {
                        // The state is read again inside the callback, because the transfer can
                        // change between the event and the moment the callback runs.
                        if (this.adapter != null && this.controller.State.DepotTransfer != null && this.controller.State.DepotTransfer.DepotTransferAllItems != null)
                        {
                            this.adapter.UpdateItems(this.controller.State.DepotTransfer.DepotTransferAllItems);
                            this.adapter.NotifyDataSetChanged();
                        }
                    });
            }
        }

        /// <summary>
        /// Returns the controller's own list when it exists; otherwise returns a fresh empty list
        /// if either the transfer or its item list is null.
        /// </summary>
        private List<DepotTransferItem> GetItems()
        {
            List<DepotTransferItem> items = null;
            if (controller.State.DepotTransfer != null)
            {
                if (controller.State.DepotTransfer.DepotTransferAllItems != null)
                {
                    items = controller.State.DepotTransfer.DepotTransferAllItems;
                }
                else
                {
                    items = new List<DepotTransferItem>();
                }
            }
            else
            {
                items = new List<DepotTransferItem>();
            }
            return items;
        }

        private class DepotTransferItemAdapter : ModelAdapter<DepotTransferItem>
        {

            public DepotTransferItemAdapter(Activity context, List<DepotTransferItem> items) : base(context, items)
            {
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var item = this[position];

                View row = convertView;
                if (row == null)
                {
                    // A recycled convertView is reused; a new row is inflated only when the list
                    // has none to offer.
                    row = cdt.LayoutInflater.Inflate(Resource.Layout.depottransferallocationitemrow, null);
                }

                // A non-empty DiRecId marks an item as an accessory of another row, and every text
                // field of that row gets a leading tab.
                bool indented = !string.IsNullOrEmpty(item.DiRecId);
                TextView itemNoTextView = row.FindViewById<TextView>(Resource.Id.TextView_ItemNo);
                TextView quantityTextView = row.FindViewById<TextView>(Resource.Id.TextView_Quantity);
                TextView descriptionTextView = row.FindViewById<TextView>(Resource.Id.TextView_Description);
                TextView statusTextView = row.FindViewById<TextView>(Resource.Id.TextView_Status);

                // For example, Type 1 with ItemNo "A100" gives the Group text, then " \nA100"; the
                // same item indented gives "\t", the Group text, " ", the Accessory text, then "
                // \n\tA100".
                itemNoTextView.Text = indented ? "\t" + GetTypeName(item.Type) + " " + Strings.Accessory + " \n\t" + item.ItemNo : GetTypeName(item.Type) + " \n" + item.ItemNo;
                quantityTextView.Text = indented ? "\t" + item.Quantity.ToString() : item.Quantity.ToString();
                descriptionTextView.Text = indented ? "\t" + item.Desc : item.Desc;
                statusTextView.Text = indented ? "\t" + GetStatusName(item.Status) : GetStatusName(item.Status);
                
                // Every row, new or recycled, goes through SetItemBackground, so backgrounds from
                // an earlier position are not carried over.
                ListHelper.SetItemBackground(this, position, row);
                return row;
            }

            /// <summary>
            /// Maps codes 0 to 4 to Item, Group, Service, Repair and KitHeader; null and any other
            /// value, such as 5 or 1.5, give Unknown.
            /// </summary>
            private string GetTypeName(decimal? Type)
            {
                string result;
                if (Type.HasValue)
                {
                    switch (Type)
                    {
                        case 0M:
                            result = Strings.Item;
                            break;
                        case 1M:
                            result = Strings.Group;
                            break;
                        case 2M:
                            result = Strings.Service;
                            break;
                        case 3M:
                            result = Strings.Repair;
                            break;
                        case 4M:
                            result = Strings.KitHeader;
                            break;
                        default:
                            result = Strings.Unknown;
                            break;
                    }
                }
                else
                {
                    result = Strings.Unknown;
                }

                return result;
            }

            /// <summary>
            /// Maps codes 0 to 6 and 9 to their status strings; 7, 8, null and any other value give
            /// Unknown.
            /// </summary>
            private string GetStatusName(decimal? Status)
            {
                string result;
                if (Status.HasValue)
                {
                    switch (Status)
                    {
                        case 0M:
                            result = Strings.Pending;
                            break;
                        case 1M:
                            result = Strings.Accepted;
                            break;
                        case 2M:
                            result = Strings.Refused;
                            break;
                        case 3M:
                            result = Strings.InTransfer;
                            break;
                        case 4M:
                            result = Strings.Complete;
                            break;
                        case 5M:
                            result = Strings.Incomplete;
                            break;
                        case 6M:
                            result = Strings.OnBackOrder;
                            break;
                        case 9M:
                            result = Strings.Cancelled;
                            break;
                        default:
                            result = Strings.Unknown;
                            break;
                    }
                }
                else
                {
                    result = Strings.Unknown;
                }

                return result;
            }
        }
    }
}
