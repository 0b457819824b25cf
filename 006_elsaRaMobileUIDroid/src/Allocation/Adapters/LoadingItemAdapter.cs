/*
 * Adds a replace button to each allocation group row. It is shown only for unique items that still
 * have quantity remaining, while the session is online and in office mode, and when the
 * replace-on-loading option is enabled. Tapping it passes that row's item to the callback given at
 * construction. The visibility test uses the session passed to the constructor, while the base row
 * drawing fetches its own session from SessionLocator.
 */
namespace elsaRa.Mobile.UI.Droid.Allocation.Adapters
{
    using System;
    using Android.App;
    using Android.Views;
    using Android.Widget;
    using elsaRa.Mobile.CommonData.Models;
    using System.Collections.Generic;
    using elsaRa.Mobile.Core;

    internal class LoadingItemAdapter : AllocationGroupAdapter
    {
        private readonly Action<ContractPrepListItem> showReplaceItemScreen;
        private readonly Session session;

        public LoadingItemAdapter(Activity context, List<ContractPrepListItem> items, Action<ContractPrepListItem> showReplaceItemScreen,  Session session) : base(context, items)
        {
            this.showReplaceItemScreen = showReplaceItemScreen;
            this.session = session ?? throw new NullReferenceException(nameof(session));
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The base class fills the row first, so only the replace button is handled here.
            var view = base.GetView(position, convertView, parent);
            var replaceButton = view.FindViewById<Button>(Resource.Id.replace_button);
            var item = this[position];

            // Every condition must hold. For example, a unique item with 1 remaining stays hidden
            // when the session is offline.
            if (item.QuantityRemaining > 0 
                && session.Online 
                && session.IsOffice
                && item.Unique
                && session.MobileSystemOptions.ReplaceItemsOnHireLoading)
            {
                replaceButton.Visibility = ViewStates.Visible;
            }
            else
            {
                replaceButton.Visibility = ViewStates.Gone;
            }

            // A new listener is set even while the button is hidden. This makes a recycled row
            // always act on the item it currently shows.
            replaceButton.SetOnClickListener(new ReplaceClickListener(item, showReplaceItemScreen));
            return view;
        }

        /// <summary>
        /// Captures the item itself, so the callback receives the object bound to the row.
        /// </summary>
        private class ReplaceClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private readonly ContractPrepListItem item;
            private readonly Action<ContractPrepListItem> showReplaceItemScreen;

            public ReplaceClickListener(ContractPrepListItem item, Action<ContractPrepListItem> showReplaceItemScreen)
            {
                this.item = item;
                this.showReplaceItemScreen = showReplaceItemScreen;
            }

            public void OnClick(View v)
            {
                showReplaceItemScreen(item);
            }
        }
    }
}
