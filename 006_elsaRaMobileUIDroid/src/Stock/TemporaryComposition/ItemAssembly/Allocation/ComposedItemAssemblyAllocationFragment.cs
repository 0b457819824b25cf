/*
 * Runs an Android list screen for allocating quantities of items, binding a controller's state to
 * an item search field, a quantity editor and a list of allocation lines. Init subscribes to the
 * controller's advanced-search event, and OnDestroy removes that subscription. SetUpControls finds
 * the views, sets up the bindings, the quantity manager and the list adapter. Saving and
 * long-click removal both go through the controller with RunOnUi as the callback, then push the
 * new remaining quantity to the quantity manager. Results from started activities come back
 * through OnActivityResult and are routed by request code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition.Allocation;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.QuantityControl;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.ItemAssembly.Allocation
{
    class ComposedItemAssemblyAllocationFragment : MVVMListFragmentBase<ComposedItemAssemblyAllocationBaseController>
    {
        /// <summary>
        /// Request codes tell OnActivityResult which started activity is returning, so the two
        /// values must stay distinct.
        /// </summary>
        private const int BarcodeRequestCode = 1;
        private const int AdvancedSearchRequestCode = 2;

        private TextView txtItem;
        private TextView txtOutstanding;
        protected SearchItem serItem;
        private Button btnMinus;
        private TextView txtQuantity;
        private Button btnPlus;
        private Button btnAll;
        private Button btnSave;

        /// <summary>
        /// Created in SetUpControls from the controls in items and the remaining quantity at that
        /// moment; it is updated after each save or removal.
        /// </summary>
        private QuantityControlManager quantityManager;
        private List<QuantityControlManager.NumberEditorControlArray> items;

        public override void Init(ComposedItemAssemblyAllocationBaseController activityController)
        {
            base.Init(activityController);
            // Raising ShowAdvancedSearchItem opens the stock search activity, whose result comes
            // back under AdvancedSearchRequestCode.
            controller.ShowAdvancedSearchItem += controller_ShowAdvancedSearchItem;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The handler is removed after base.OnDestroy, so controller must still be set at this
            // point.
            controller.ShowAdvancedSearchItem -= controller_ShowAdvancedSearchItem;
        }

        public override int ViewId => Resource.Layout.stk_composed_allocation;

        protected override void SetUpControls()
        {
            view.FindViewById<ImageButton>(Resource.Id.btnHome).Visibility = ViewStates.Gone;

            txtItem = view.FindViewById<TextView>(Resource.Id.txtItem);
            txtOutstanding = view.FindViewById<TextView>(Resource.Id.txtOutstanding);
            bindings.Add(this.SetBinding(() => controller.Code, () => txtItem.Text));
            // The cast to int drops any fraction, so a remaining 7.9 is shown as 7 in the
            // outstanding text.
            bindings.Add(this.SetBinding(() => controller.QuantityLeftToAllocate, () => txtOutstanding.Text).ConvertSourceToTarget(a => string.Format(Resources.GetString(Resource.String.item_outstanding), (int)a)));

            serItem = view.FindViewById<SearchItem>(Resource.Id.serItem);
            btnPlus = view.FindViewById<Button>(Resource.Id.btnPlus);
            txtQuantity = view.FindViewById<EditText>(Resource.Id.txtQuantity);
            // Two-way, so text typed into the quantity field, or set by the All button, is written
            // back to the active item's Quantity.
            bindings.Add(this.SetBinding(() => controller.ActiveItem.Quantity, () => txtQuantity.Text, BindingMode.TwoWay));
            btnMinus = view.FindViewById<Button>(Resource.Id.btnMinus);
            btnAll = view.FindViewById<Button>(Resource.Id.btnAll);
            // All copies the full remaining quantity into the quantity field.
            btnAll.Click += (sender, args) =>
            {
                SetQuantityToQuantityLeftToAllocate();
            };
            btnSave = view.FindViewById<Button>(Resource.Id.btnSave);
            btnSave.Click += BtnSaveOnClick;

            serItem.Initialize(controller);
            // Scanner results return through OnActivityResult under BarcodeRequestCode and go to
            // HandleBarcode.
            serItem.BtnBarcode.SetupScanner(this, BarcodeRequestCode);

            bindings.Add(this.SetBinding(() => controller.EnableSearchControl, () => serItem.Enabled));
            bindings.Add(this.SetBinding(() => controller.EnableQuantityControls, () => btnPlus.Enabled));
            bindings.Add(this.SetBinding(() => controller.EnableQuantityControls, () => txtQuantity.Enabled));
            bindings.Add(this.SetBinding(() => controller.EnableQuantityControls, () => btnMinus.Enabled));
            bindings.Add(this.SetBinding(() => controller.EnableQuantityControls, () => btnAll.Enabled));
            bindings.Add(this.SetBinding(() => controller.EnableQuantityControls, () => btnSave.Enabled));


            // Each change of ActiveItem is handled on the UI thread; a null item clears the search
            // text.
            bindings.Add(this.SetBinding(() => controller.ActiveItem).WhenSourceChanges(() => Activity.RunOnUiThread(() => serItem.Text = controller.ActiveItem?.ItemNumber ?? string.Empty)));
            // These repeat the enable flags whenever ActiveItem changes, on top of the direct
            // bindings to EnableQuantityControls above.
            bindings.Add(this.SetBinding(() => controller.ActiveItem).WhenSourceChanges(() => Activity.RunOnUiThread(() => btnPlus.Enabled = controller.EnableQuantityControls)));
            bindings.Add(this.SetBinding(() => controller.ActiveItem).WhenSourceChanges(() => Activity.RunOnUiThread(() => txtQuantity.Enabled = controller.EnableQuantityControls)));
            bindings.Add(this.SetBinding(() => controller.ActiveItem).WhenSourceChanges(() => Activity.RunOnUiThread(() => btnMinus.Enabled = controller.EnableQuantityControls)));
            bindings.Add(this.SetBinding(() => controller.ActiveItem).WhenSourceChanges(() => Activity.RunOnUiThread(() => btnAll.Enabled = controller.EnableQuantityControls)));
            bindings.Add(this.SetBinding(() => controller.ActiveItem).WhenSourceChanges(() => Activity.RunOnUiThread(() => btnSave.Enabled = controller.EnableQuantityControls)));


            // One group of plus, minus, all and quantity controls is handed to the quantity
            // manager.
            items = new List<QuantityControlManager.NumberEditorControlArray>
            {
                new QuantityControlManager.NumberEditorControlArray
                {
                    BtnPlus = btnPlus,
                    TxtQty = txtQuantity,
                    BtnMinus = btnMinus,
                    BtnAll = btnAll
                }
            };

            quantityManager = new QuantityControlManager(items, (int)controller.QuantityLeftToAllocate, btnSave);


            // Rows are built by GetAdapter from the controller's AllocationItems; RunOnUi rebuilds
            // this adapter after each change.
            ListAdapter = controller.AllocationItems.GetAdapter(GetAdapter);
            ListView.ItemLongClick += ListView_ItemLongClick;

            SetListViewVisibility();
        }

        private void BtnSaveOnClick(object sender, EventArgs e)
        {
            // The controller receives RunOnUi as its callback, so the list and its visibility are
            // refreshed after the save.
            controller.Save(RunOnUi);
            // The outstanding text is set directly here, and the quantity manager is given the new
            // remaining amount.
            quantityManager.SetQuantityLeftToAllocate((int) controller.QuantityLeftToAllocate);
            txtOutstanding.Text =
                string.Format(Resources.GetString(Resource.String.item_outstanding), (int) controller.QuantityLeftToAllocate);
        }

        private void SetQuantityToQuantityLeftToAllocate()
        {
            // The quantity is turned into a double and then into text, and the two-way binding
            // passes it back to the active item.
            txtQuantity.Text = controller.QuantityLeftToAllocate.ConvertToDouble().ToString();
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == BarcodeRequestCode)
            {
                serItem.BtnBarcode.HandleBarcode(resultCode, data);
            }
            else if (requestCode == AdvancedSearchRequestCode)
            {
                if (resultCode == Result.Ok)
                {
                    // The search activity returns the chosen value in the "Result" extra, which is
                    // then searched for in the item field.
                    var selectedIssueId = data.GetStringExtra("Result");
                    serItem.Search(selectedIssueId, true);
                }
            }
            else
            {
                // Request codes not handled here go to the base class.
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        private void SetListViewVisibility()
        {
            // Invisible keeps the list's layout space, while Gone would remove it.
            view.FindViewById<LinearLayout>(Resource.Id.ListViewLayout).Visibility = controller.AllocationItems.Any() ? ViewStates.Visible : ViewStates.Invisible;
        }

        /// <summary>
        /// The action is posted to the UI thread, and then the adapter and list visibility are
        /// rebuilt right away, without waiting for that action to run.
        /// </summary>
        private void RunOnUi(Action action)
        {
            Activity.RunOnUiThread(action);
            ListAdapter = controller.AllocationItems.GetAdapter(GetAdapter);
            SetListViewVisibility();
        }

        private View GetAdapter(int position, ComposedItemAssemblyAllocationBaseController.AllocationItem item, View view)
        {
            // A recycled row view is reused if there is one; otherwise a new one is inflated
            // without a parent.
            view = view ?? Activity.LayoutInflater.Inflate(Resource.Layout.allocation_line, null);

            // A null item returns the view unchanged, so a recycled row keeps the text it already
            // had.
            if (item == null)
            {
                return view;
            }

            view.FindViewById<TextView>(Resource.Id.txtItemNumber).Text = item.ItemNumber;
            view.FindViewById<TextView>(Resource.Id.txtDescription).Text = item.Description;
            view.FindViewById<TextView>(Resource.Id.txtQuantity).Text = item.Quantity.ToString();
            // The comment field of the shared row layout is always hidden on this screen.
            view.FindViewById<TextView>(Resource.Id.txtComment).Visibility = ViewStates.Gone;

            return view;
        }

        private void ListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // Removal happens only after the user confirms; choosing no does nothing, and the
            // dialog has no title.
            DialogHelper.ShowYesNo(Activity, "", Activity.GetString(Resource.String.DeleteRowConfirmation),
                (a, b) =>
                {
                    // The long-clicked position is used as the index of the item to remove.
                    controller.RemoveItem(e.Position, RunOnUi);
                    SetListViewVisibility();
                    quantityManager.SetQuantityLeftToAllocate((int)controller.QuantityLeftToAllocate);
                },
                (a, b) => { });
        }

        private void controller_ShowAdvancedSearchItem(object sender, ShowAdvancedStockItemSearchEventArgs e)
        {
            StockItemSearchActivity.ShowSearch(this, AdvancedSearchRequestCode, e);
        }

        internal static void SetVisibility(TextView textView)
        {
            // Text that is empty or only whitespace hides the view; any other text shows it.
            textView.Visibility = string.IsNullOrWhiteSpace(textView.Text) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
