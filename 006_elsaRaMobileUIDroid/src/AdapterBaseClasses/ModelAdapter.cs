using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;


namespace elsaRa.Mobile.UI.Droid.AdapterBaseClasses
{
    /// <summary>
    /// Adapter class for adapter based on a model, with each model instance having a unique ID
    /// </summary>
    /// <typeparam name="T">Contained type.</typeparam>
    internal abstract class ModelAdapter<T> : AdapterBase<T>
        where T : ModelBase
    {
        protected ModelAdapter(Android.App.Activity context, List<T> items)
            : base(context, items) {}

        /// <summary>
        /// Returns the unique ID of the model to allow binding.
        /// </summary>
        /// <param name="position">Item position</param>
        /// <returns>Integer ID of the item in the specified position.</returns>
        public override long GetItemId(int position)
        {
            // Row IDs come from the model's Id, which is expected to be unique per item.
            return this[position].Id;
        }

        /// <summary>
        /// Update the model on the adapter
        /// </summary>
        /// <param name="item">The updated model.</param>
        public void UpdateItem(T item)
        {
            // Matched by Key, not Id. Only the first match is replaced, and an item that isn't
            // present is ignored rather than added.
            int position = this.items.FindIndex(x => x.Key == item.Key);
            if (position == -1) return;
            this.items[position] = item;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Example: ("A", true, "Qty", "2") gives "A - Qty 2", and ("", false, "Qty", "2") gives
        /// "Qty 2". A blank value returns details unchanged.
        /// </summary>
        protected string AppendDetails(string details, bool hyphen, string title, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                if (!string.IsNullOrWhiteSpace(details))
                {
                    details += hyphen ? " - " : " ";
                }

                if (!string.IsNullOrWhiteSpace(title))
                {
                    details += title + " ";
                }

                details += value;
            }
            return details;
        }
    }
}
