using System;
using Android.App;
using Android.OS;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.Allocation.AddItems;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Allocation.AllocationFragments
{
    /// <summary>
    /// The items added to the allocation; a tapped one can be cancelled.
    /// </summary>
    class AddedItemsListFragment : ListFragment
    {
        IAddedItemsListController controller;
        AddItemAdapter adapter;

        public void Init(IAddedItemsListController controller)
        {
            // The handler is added only when the controller changes, so calling Init again with
            // the same controller does not subscribe twice. The adapter is rebuilt on every call.
            if (this.controller != controller)
            {
                this.controller = controller;
                controller.FormStateChanged += controller_FormStateChanged;
            }
            adapter = new AddItemAdapter(Activity, controller.AddedItems);
            ListAdapter = adapter;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            ((IFragmentActivity)Activity).InitializeFragment(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // controller is still null if Init never ran.
            if (controller != null)
                controller.FormStateChanged -= controller_FormStateChanged;
        }

        public override void OnListItemClick(ListView l, Android.Views.View v, int position, long id)
        {
            // The row is taken at tap time, so the Yes action cancels that item even if the list
            // is refreshed while the dialog is open.
            var item = adapter[position];
            DialogHelper.ShowYesNo(Activity, Activity.Title, Resources.GetString(Resource.String.CancelAddedItem),
                () => controller.CancelAddedItem(item), () => { });
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            // The event may arrive off the UI thread. After the fragment is detached, Activity is
            // null and the update is dropped.
            Activity?.RunOnUiThread(() => adapter?.UpdateItems(controller.AddedItems));
        }
    }
}
