/*
 * Shows the assembly list: the group code, name and assembled item number are bound one way from
 * the controller, and the template lines are listed below them. A search can be started by
 * pressing Enter, by the search button or by a barcode scan, and it runs through the shared task
 * fragment. Tapping a line opens an allocation activity, and its Ok result updates the
 * controller's composing items. Saving also runs through the task fragment; when the save reports
 * that the screen should close, the composed item is returned to the caller and the activity
 * finishes. List changes made by the controller go through RunOnUI, which refreshes the list on
 * the UI thread.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

using Newtonsoft.Json;

using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition.Allocation;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Barcode;
using elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.ItemAssembly.Allocation;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.ItemAssembly
{
    internal class ComposedItemAssemblyFragment : MVVMListFragmentBase<ComposedItemAssemblyController>
    {
        public override int ViewId => Resource.Layout.TemporaryComposedItemAssemblyList;

        /// <summary>
        /// Request code for both allocation activities; its result updates the composing items.
        /// </summary>
        public const int GroupAllocationResultCode = 1;

        /// <summary>
        /// Request code passed to the barcode button; the scan comes back to OnActivityResult with
        /// this code.
        /// </summary>
        const int BarcodeSearchRequestCode = 2;

        TextView txtGroupCode, txtName, txtItemNo;

        protected EditText txtSearch;
        protected BarcodeButton btnBarcode;
        protected ImageButton btnSearch;

        protected Button btnSave;

        public override void OnResume()
        {
            base.OnResume();
            // The adapter is rebuilt on every resume, so the list shows changes made while another
            // screen was open, for example after an allocation.
            ListAdapter = new ComposedItemAssemblyAdapter(Activity, controller.Template);
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode == BarcodeSearchRequestCode)
            {
                // When the scanner returns no data the search is skipped; otherwise SCAN_RESULT is
                // put into the search box and searched.
                if (data == null)
                {
                    return;
                }
                txtSearch.Text = data.GetStringExtra("SCAN_RESULT");
                CallControllerSearch(txtSearch.Text);
                return;
            }

            if (requestCode == GroupAllocationResultCode)
            {
                // Only Ok results are applied; a cancelled allocation is dropped and is not passed
                // to the base class either.
                if (resultCode == Result.Ok)
                {
                    var groupRecId = data.GetStringExtra("GroupRecIDKey");
                    var itemKey = data.GetStringExtra("SerializedItemsKey");
                    // The allocation activity returns the items it collected as a JSON list under
                    // SerializedItemsKey.
                    var itemsCollected = JsonConvert.DeserializeObject<System.Collections.Generic.List<CommonData.Models.ComposingItem>>(itemKey);

                    // RunOnUI is passed so that the controller applies its changes on the UI
                    // thread and the list refreshes.
                    controller.UpdateComposingItems(groupRecId, itemsCollected, RunOnUI);
                }
            }
            else
            {
                // Result codes handled by neither branch go to the base class.
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        protected override void SetUpControls()
        {
            txtGroupCode = view.FindViewById<TextView>(Resource.Id.txtGroupCode);
            txtName = view.FindViewById<TextView>(Resource.Id.txtName);
            txtItemNo = view.FindViewById<TextView>(Resource.Id.txtItemNo);

            // One-way bindings from the controller to the header fields; they are kept in bindings
            // together with the Save binding.
            bindings.Add(this.SetBinding(() => controller.Code, () => txtGroupCode.Text, BindingMode.OneWay));
            bindings.Add(this.SetBinding(() => controller.Name, () => txtName.Text, BindingMode.OneWay));
            bindings.Add(this.SetBinding(() => controller.AssembledItemNumber, () => txtItemNo.Text, BindingMode.OneWay));

            txtSearch = view.FindViewById<EditText>(Resource.Id.txtSearch);
            txtSearch.KeyPress += TxtSearch_KeyPress;

            btnSearch = view.FindViewById<ImageButton>(Resource.Id.btnSearch);
            btnSearch.Click += (sender, args) =>
            {
                CallControllerSearch(txtSearch.Text);
            };

            btnBarcode = view.FindViewById<BarcodeButton>(Resource.Id.btnBarcode);
            btnBarcode.SetupScanner(this, BarcodeSearchRequestCode);

            btnSave = view.FindViewById<Button>(Resource.Id.btnSave);
            // The Save button is enabled only while controller.AllowSave is true.
            bindings.Add(this.SetBinding(() => controller.AllowSave, () => btnSave.Enabled, BindingMode.OneWay));
            btnSave.Click += (sender, args) =>
            {
                ProcessSaveClick();
            };
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // Copies the tapped line's id, number, quantity, type and existing composing items
            // into the details that the allocation screen edits.
            var selectedItem = ((ComposedItemAssemblyAdapter) ListAdapter)[position];
            var composingItemDetails = new ComposedItemAssemblyAllocationControllerBindingBase.ComposingItemDetails
            {
                ComposingItemRecId = selectedItem.RecId,
                ItemNo = selectedItem.ItemNumber,
                Quantity = selectedItem.Quantity,
                Type = selectedItem.Type,
                AllocationItems = selectedItem.ComposingItems.Select(a => new ComposedItemAssemblyAllocationControllerBindingBase.AllocationItem
                {
                    ItemNumber = a.ItemNumber,
                    Quantity = a.Quantity
                }).ToList()
            };

            Intent intent;

            // SubGroup lines open the sub-group allocation screen, and every other type opens the
            // item allocation screen; both get the same JSON under SerializedGroupKey.
            if(selectedItem.Type == SubGroupCompositionType.SubGroup)
            {
                intent = new Intent(Activity, typeof(Allocation.ComposedItemAssemblyAllocationSubGroupActivity));
                intent.PutExtra("SerializedGroupKey", JsonConvert.SerializeObject(composingItemDetails));
            }
            else
            {
                intent = new Intent(Activity, typeof(Allocation.ComposedItemAssemblyAllocationItemActivity));
                intent.PutExtra("SerializedGroupKey", JsonConvert.SerializeObject(composingItemDetails));
            }

            StartActivityForResult(intent, GroupAllocationResultCode);
        }

        /// <summary>
        /// Save runs through the task fragment, which calls FinishTheActivity only when the
        /// controller's Save returns true.
        /// </summary>
        protected virtual void ProcessSaveClick() 
            => TaskFragment.GetFragment<ComposedItemAssemblyTaskFragment>(Activity.FragmentManager, nameof(ComposedItemAssemblyTaskFragment))
                .Save(FinishTheActivity);

        /// <summary>
        /// Returns the same JSON payload under the same key as the activity's OnActivityResult.
        /// </summary>
        private void FinishTheActivity()
        {
            var first = JsonConvert.SerializeObject(controller.CreateComposedItemObjectToSendBack());

            var composedItemBackIntent = new Intent();
            composedItemBackIntent.PutExtra(ComposedItemAssemblyActivity.ComposedItemKey, first);
            Activity.SetResult(Result.Ok, composedItemBackIntent);

            Activity.Finish();
        }

        /// <summary>
        /// Only key-up of Enter starts a search, so one press searches once; all other key events,
        /// including Enter key-down, are left unhandled for the EditText.
        /// </summary>
        private void TxtSearch_KeyPress(object sender, View.KeyEventArgs e)
        {
            bool ReturnPressed() => e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Up;

            if (ReturnPressed())
            {
                e.Handled = true;
                CallControllerSearch(txtSearch.Text);
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Uses the task fragment with the same tag as the activity and ProcessSaveClick.
        /// </summary>
        private void CallControllerSearch(string searchText) 
            => TaskFragment.GetFragment<ComposedItemAssemblyTaskFragment>(Activity.FragmentManager, nameof(ComposedItemAssemblyTaskFragment))
                .ExecuteSearch(searchText, RunOnUI);

        /// <summary>
        /// If the adapter is not set yet, the controller's change is skipped entirely. Otherwise
        /// the change runs, the list is notified, the search box is cleared and the view is
        /// redrawn.
        /// </summary>
        private void RunOnUI(Action input) 
            => Activity.RunOnUiThread(() =>
            {
                if (ListAdapter == null)
                {
                    return;
                }

                input();
                ((BaseAdapter)ListAdapter).NotifyDataSetChanged();
                txtSearch.Text = string.Empty;
                view.Invalidate();
            });
    }
}
