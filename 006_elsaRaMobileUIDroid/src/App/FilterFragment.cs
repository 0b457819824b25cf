/*
 * Lists a contract filter's groups as checkboxes and saves each valid change. The hosting activity
 * hands in the controller through IFragmentActivity.InitializeFragment. After that, the adapter is
 * built over the controller's items and FormStateChanged redraws the list. Each tap flips a group
 * in the controller and validates the selection. A rejected choice is cleared and its message is
 * shown, while an accepted one is saved and marked as an OK result.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.ContractFilters;
using elsaRa.Mobile.Interfaces;

namespace elsaRa.Mobile.UI.Droid.App
{
    /// <summary>
    /// The filter's groups as a checked list: each tap selects or clears a group, and a valid
    /// selection is saved and returned to the caller.
    /// </summary>
    internal class FilterFragment : ListFragment
    {
        private FilterController controller;
        private FilterItemAdapter adapter;

        public void Init(FilterController controller)
        {
            this.controller = controller;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            (Activity as IFragmentActivity)?.InitializeFragment(this);
            // Init must have run by now, because the adapter reads controller.Items.
            adapter = new FilterItemAdapter(Activity, controller.Items);
            ListAdapter = adapter;
            controller.FormStateChanged += Controller_FormStateChanged;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
                controller.FormStateChanged -= Controller_FormStateChanged;
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            var item = adapter[position];
            controller.SelectItem(item.Code, !item.Checked, false);

            // A non-empty message means the new selection is rejected.
            var message = controller.ValidateSelection();
            if (!string.IsNullOrEmpty(message))
            {
                controller.SelectItem(item.Code, false, false);
                Toast.MakeText(Activity, message, ToastLength.Long).Show();
                return;
            }

            controller.SaveFilter();
            // Marks the result OK but leaves the screen open, so every valid tap saves again.
            Activity.SetResult(Result.Ok);
        }

        private void Controller_FormStateChanged(object sender, System.EventArgs e)
        {
            // Does nothing until OnActivityCreated has built the adapter.
            adapter?.NotifyDataSetChanged();
        }

        private class FilterItemAdapter : BaseAdapter<FilterController.FilterItem>
        {
            private readonly Activity context;
            /// <summary>
            /// Keeps the list it was given, so changes to that list show on the next
            /// NotifyDataSetChanged.
            /// </summary>
            private readonly List<FilterController.FilterItem> items;

            public FilterItemAdapter(Activity context, List<FilterController.FilterItem> items)
            {
                this.context = context;
                this.items = items;
            }

            public override FilterController.FilterItem this[int position] => items[position];

            public override int Count => items.Count;

            public override long GetItemId(int position) => position;

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // A recycled row is reused only if it is a CheckBox. The box is neither focusable
                // nor clickable, so taps reach OnListItemClick instead of toggling the box
                // directly.
                var view = convertView as CheckBox ?? new CheckBox(context) { Focusable = false, Clickable = false };
                view.Text = items[position].Title;
                view.Checked = items[position].Checked;
                return view;
            }
        }
    }
}
