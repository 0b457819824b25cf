/*
 * Lists the items added through a SequenceGroupController and lets the user cancel one from a
 * long-press menu. Init attaches the controller and subscribes to its FormStateChanged event.
 * OnActivityCreated builds the adapter from the controller's AddedItems, or from an empty list if
 * Init has not run. When the event fires, the handler moves to the UI thread, gives the adapter
 * the current AddedItems and refreshes the list. OnDestroy removes the subscription.
 */
using System;
using System.Collections.Generic;

using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using FFImageLoading.Views;
using elsaRa.Mobile.CommonData.Models.RouteModels;

namespace elsaRa.Mobile.UI.Droid.ServiceVisits.SequenceGroupView
{
    internal class SequenceGroupAddedItemsListFragment : Android.App.ListFragment
    {
        internal const string FragmentTag = "SequenceGroupAddedItemsListFragmentTag";

        private SequenceGroupController controller;
        private SequenceGroupAddItemAdapter adapter;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Subscribing only when the controller differs keeps a repeated Init with the same
        /// controller from adding a second handler, which would refresh the list twice per event.
        /// </summary>
        public void Init(SequenceGroupController controller)
        {
            if (this.controller != controller)
            {
                this.controller = controller;
                this.RegisterEvents();
            }

            // The view is null if Init runs before it exists; the divider is then left as
            // is.
            if (this.View != null && this.ListView != null)
                this.ListView.Divider = null;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            this.ListView.SetBackgroundColor(this.Resources.GetColor(Resource.Color.op_white));
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (this.Activity is IFragmentActivity fragActivity)
                fragActivity.InitializeFragment(this);

            // Without a controller the adapter gets a fresh empty list, and no updates arrive
            // until Init subscribes.
            var items = controller?.State.AddedItems ?? new List<RouteItemModel>();

            this.adapter = new SequenceGroupAddItemAdapter(this.Activity, items);
            this.ListAdapter = this.adapter;

            // The context menu is registered only with a controller present, since cancelling an
            // item goes through it.
            if (this.controller != null)
                this.RegisterForContextMenu(this.ListView);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            this.UnregisterEvents();
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            this.Activity.MenuInflater.Inflate(Resource.Menu.cancelmenu, menu);

            // When the session has LiveAllocations on, the Cancel entry still appears but cannot
            // be chosen.
            if (SessionLocator.GetSession(false).MobileSystemOptions.LiveAllocations)
                menu.FindItem(Resource.Id.Cancelitem).SetEnabled(false);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.Cancelitem)
            {
                if (adapter != null && controller != null)
                {
                    // The menu info carries the long-pressed row's position, which indexes the
                    // adapter to find the item to cancel.
                    var routeItem = adapter[((AdapterView.AdapterContextMenuInfo)item.MenuInfo).Position];
                    controller.CancelAddedItem(routeItem);
                }
                // Returning true marks the selection as handled even when nothing was cancelled
                // because the adapter or controller was missing.
                return true;
            }
            else
            {
                return base.OnContextItemSelected(item);
            }
        }

        #region event handling
        private void RegisterEvents()
        {
            if (this.controller != null)
            {
                this.controller.FormStateChanged += controller_FormStateChanged;
            }
        }
        private void UnregisterEvents()
        {
            if (this.controller != null)
            {
                this.controller.FormStateChanged -= controller_FormStateChanged;
            }
        }

        private void controller_FormStateChanged(object sender, EventArgs e)
        {
            // The event can be raised from AddItemTask's background work, so the update is posted
            // to the UI thread; if the fragment is detached, Activity is null and the update is
            // dropped.
            this.Activity?.RunOnUiThread(() =>
            {
                // These are checked again inside the lambda because it runs later, after the state
                // may have changed.
                if (this.adapter == null || controller == null)
                    return;

                this.adapter.UpdateItems(controller?.State?.AddedItems ?? new List<RouteItemModel>());
                this.adapter.NotifyDataSetChanged();
            });
        }
        #endregion

        internal class SequenceGroupAddItemAdapter : ModelAdapter<RouteItemModel>
        {
            /// <summary>
            /// GetView reads row values from this list, which is the one passed to the constructor.
            /// </summary>
            private List<RouteItemModel> items;

            public SequenceGroupAddItemAdapter(Android.App.Activity context, List<RouteItemModel> items)
                : base(context, items)
            {
                this.items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // A recycled row view is reused, and a new row is inflated only when none is
                // offered.
                if (convertView == null)
                    convertView = context.LayoutInflater.Inflate(Resource.Layout.seqgroupadditem, parent, false);

                _ = this[position];

                TextView itemNumbertextview = convertView.FindViewById<TextView>(Resource.Id.itemnumbertext);
                TextView descriptiontextview = convertView.FindViewById<TextView>(Resource.Id.descriptiontext);
                TextView quantitytextview = convertView.FindViewById<TextView>(Resource.Id.quantitytext);

                itemNumbertextview.Text = items[position].ItemNumber;
                descriptiontextview.Text = items[position].Description;
                // N2 gives two decimals with group separators in the current culture; for example,
                // 1234.5 shows as "1,234.50" under en-US.
                quantitytextview.Text = items[position].Quantity.ToString("N2");

                return convertView;
            }

         }
    }
}
