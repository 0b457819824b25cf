/*
 * Gives Android list views an item count, indexer and ids over a list of items, tied to one
 * activity. Subclasses build rows in GetView, using GetLayout to reuse recycled row views and
 * SetTextVisibility to collapse empty text. UpdateItems swaps in a copy of a new list and asks
 * attached views to redraw.
 */
namespace elsaRa.Mobile.UI.Droid.AdapterBaseClasses
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Android.App;
    using Android.Views;
    using Android.Widget;
    using Utilities;

    internal abstract class AdapterBase<T> : BaseAdapter<T>
    {
        protected readonly Activity context;
        protected List<T> items;

        /// <summary>
        /// The adapter's activity under the name the row code reads it by.
        /// </summary>
        protected Activity cdt => context;

        protected internal AdapterBase(Activity context, List<T> items)
        {
            this.context = context ?? throw new ArgumentNullException("context");
            this.items = items ?? throw new ArgumentNullException("items");
        }

        /// <summary>
        /// The id is just the position, so ids move whenever items are inserted, removed or
        /// replaced.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        // Return the size of the dataset.
        public override int Count
        {
            get { return items.Count; }
        }

        public override T this[int position]
        {
            get { return items[position]; }
        }

        public void UpdateItems(List<T> updatedItems)
        {
            // The list is copied, so later changes to the caller's list reach the adapter only
            // through another UpdateItems call. A null argument throws from ToList.
            items = updatedItems.ToList();
            NotifyDataSetChanged();
        }

        protected View GetLayout(View convertView, int layout)
        {
            // A row handed back by the list is reused as is, so callers must reset every field
            // they set.
            return convertView ?? context.LayoutInflater.Inflate(layout, null);
        }

        protected static void SetTextVisibility(TextView textView)
        {
            // Whitespace-only text counts as empty and collapses the view.
            textView.Visibility = string.IsNullOrWhiteSpace(textView.Text) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
