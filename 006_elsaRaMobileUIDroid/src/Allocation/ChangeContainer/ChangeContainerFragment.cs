/*
 * Shows a contract's items with their containers and moves the chosen items into one container.
 * ChangeContainerTaskFragment holds the controller across activity re-creation and forwards the
 * first setup to it. ChangeContainerFragment inflates its views in OnCreateView, then in
 * OnActivityCreated asks the hosting IFragmentActivity to initialize it, which passes in the
 * controller through Init. After that the controller drives the screen: FormStateChanged redraws
 * the label and list, and ShowAdvancedSearchItem opens the stock item search, whose choice comes
 * back through OnActivityResult.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.AppBusinessServices.Allocations.Container;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Allocation.ChangeContainer
{
    /// <summary>
    /// Keeps the change-container controller across activity re-creation.
    /// </summary>
    class ChangeContainerTaskFragment : TaskFragment
    {
        public ChangeContainerController Controller { get; set; }

        public void DoInitialSetup(string contNo, string container)
        {
            Controller.Setup(contNo, container);
        }
    }

    /// <summary>
    /// The contract's items with their containers: the items scanned or tapped are selected and
    /// moved into the container on save.
    /// </summary>
    class ChangeContainerFragment : Fragment
    {
        /// <summary>
        /// Marks the stock item search started by controller_ShowAdvancedSearchItem, so
        /// OnActivityResult can recognise its answer.
        /// </summary>
        const int AdvancedSearchRequestCode = 2;

        ChangeContainerController controller;
        TextView lblContainer;
        SearchItem serItem;
        ListView lstItems;
        Button btnSave;
        ItemAdapter adapter;

        /// <summary>
        /// Needs the views from OnCreateView, because it initializes serItem and sets the list
        /// adapter. The row tap handler indexes into the adapter created here.
        /// </summary>
        public void Init(ChangeContainerController controller)
        {
            this.controller = controller;
            controller.FormStateChanged += controller_FormStateChanged;
            controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
            serItem.Initialize(controller);
            adapter = new ItemAdapter(Activity, controller.State.Items);
            lstItems.Adapter = adapter;
            // Draws the state the controller already holds, so the label and list are filled
            // before any FormStateChanged arrives.
            UpdateState();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.change_container, container, false);
            lblContainer = view.FindViewById<TextView>(Resource.Id.lblContainer);
            serItem = view.FindViewById<SearchItem>(Resource.Id.serItem);
            lstItems = view.FindViewById<ListView>(Resource.Id.lstItems);
            btnSave = view.FindViewById<Button>(Resource.Id.btnSave);
            // Only tells the controller. The row's checkbox is redrawn from item.Selected the next
            // time UpdateState runs.
            lstItems.ItemClick += (sender, e) => controller.ToggleSelected(adapter[e.Position]);
            btnSave.Click += (sender, e) =>
            {
                controller.SaveChanges();
                Activity.Finish();
            };
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            ((IFragmentActivity)Activity).InitializeFragment(this);
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            // Only an OK answer to the stock item search is used, and its Result extra is searched
            // in the control.
            if (requestCode == AdvancedSearchRequestCode && resultCode == Result.Ok)
            {
                serItem.Search(data.GetStringExtra("Result"), false);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Null if Init never ran. Otherwise, unhooking stops the longer-lived controller from
            // calling into this destroyed fragment.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
            }
        }

        void UpdateState()
        {
            lblContainer.Text = controller.State.Container ?? string.Empty;
            adapter.UpdateItems(controller.State.Items);
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Controller events may arrive off the UI thread, so the redraw is posted to it. When
            // Activity is null the update is dropped.
            Activity?.RunOnUiThread(UpdateState);
        }

        void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e);
        }

        class ItemAdapter : ModelAdapter<ChangeContainerFormStateItem>
        {
            public ItemAdapter(Activity context, List<ChangeContainerFormStateItem> items) : base(context, items) { }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var view = GetLayout(convertView, Resource.Layout.change_container_row);
                var item = this[position];
                view.FindViewById<CheckBox>(Resource.Id.chkSelected).Checked = item.Selected;
                // Joins item number and description with a space, for example "A1 Drill", and
                // passes that with the item's container to AppendDetails.
                view.FindViewById<TextView>(Resource.Id.txtItem).Text = AppendDetails(item.ItemNo + " " + item.ItemDesc, true, string.Empty, item.Container);
                return view;
            }
        }
    }
}
