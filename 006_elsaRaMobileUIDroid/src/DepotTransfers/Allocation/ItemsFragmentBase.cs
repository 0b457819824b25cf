/*
 * Lets the user load a depot transfer by number, allocate typed or scanned items to its groups,
 * add new items and save. Finding, allocating, adding and committing are handed to the
 * AllocationTaskFragment, and code inside those tasks posts its UI work back with RunOnUiThread.
 * Two controller events drive the screen: FormStateChanged redraws it, and
 * AutoAllocationValidation reports each allocation outcome. That outcome may lead to a confirmed
 * retry with a stock override or a service choice. Once a transfer is loaded, subclasses decide
 * the further control states through EnableControls.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.DepotTransfers.Allocation.AddItems;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.DepotTransfers.Allocation
{
    /// <summary>
    /// The depot transfer's groups: the transfer is looked up by its number, a scanned item is
    /// allocated to the first group that still needs it, and the allocations are saved.
    /// </summary>
    internal abstract class ItemsFragmentBase : Fragment
    {
        public const int AddItemRequestCode = 1;

        protected AllocationControllerBase controller;
        protected LinearLayout laySave;
        AllocationTaskFragment taskFragment;
        EditText txtTransNo;
        EditText txtItem;
        Button btnAllocate;
        Button btnAddItem;
        Button btnSave;
        TextView lblTransfer;
        ListView lstGroups;
        GroupAdapter adapter;

        /// <summary>
        /// The session is looked up anew on every access rather than stored.
        /// </summary>
        public Session Session => SessionLocator.GetSession(false);

        protected abstract void EnableControls();

        public void Init(AllocationControllerBase controller, AllocationTaskFragment taskFragment)
        {
            // Handlers are attached only for a new controller, so repeated Init calls do not
            // duplicate them; the task fragment is replaced on every call.
            if (this.controller != controller)
            {
                this.controller = controller;
                controller.FormStateChanged += controller_FormStateChanged;
                controller.AutoAllocationValidation += controller_AutoAllocationValidation;
            }
            this.taskFragment = taskFragment;
            // The redraw does nothing if the view does not exist yet, and OnActivityCreated then
            // calls Init again once it does.
            RefreshScreen();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.depot_transfer_items, container, false);
            txtTransNo = view.FindViewById<EditText>(Resource.Id.txtTransNo);
            lblTransfer = view.FindViewById<TextView>(Resource.Id.lblTransfer);
            txtItem = view.FindViewById<EditText>(Resource.Id.txtItem);
            btnAllocate = view.FindViewById<Button>(Resource.Id.btnAllocate);
            btnAddItem = view.FindViewById<Button>(Resource.Id.btnAddTransferItem);
            lstGroups = view.FindViewById<ListView>(Resource.Id.lstGroups);
            laySave = view.FindViewById<LinearLayout>(Resource.Id.laySave);
            btnSave = view.FindViewById<Button>(Resource.Id.btnSave);

            view.FindViewById<Button>(Resource.Id.btnFind).Click += (sender, e) => FindTransfer();
            btnAllocate.Click += (sender, e) => AllocateItem();
            btnAddItem.Click += (sender, e) => StartAddItem();
            // Commit, reset and finish run in that order inside one task, so the activity closes
            // only after CommitAllocations has returned without throwing.
            btnSave.Click += (sender, e) => taskFragment.ExecuteGenericTask(() =>
            {
                controller.CommitAllocations();
                controller.Reset();
                Activity.RunOnUiThread(Activity.Finish);
            });
            // The list starts with an empty adapter, which RefreshScreen later fills through
            // UpdateItems.
            adapter = new GroupAdapter(Activity, new List<DepotTransferItem>());
            lstGroups.Adapter = adapter;
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // The host must implement IFragmentActivity; the direct cast throws otherwise.
            base.OnActivityCreated(savedInstanceState);
            ((IFragmentActivity)Activity).InitializeFragment(this);
        }

        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // AddItemsActivity returns the new item under NewItemKey, and the task fragment adds
            // it; a cancel is ignored.
            if (requestCode == AddItemRequestCode && resultCode == Result.Ok)
            {
                taskFragment.AddNewItem(data.GetStringExtra(AddItemsActivity.NewItemKey));
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.AutoAllocationValidation -= controller_AutoAllocationValidation;
            }
        }

        void FindTransfer()
        {
            // The number is trimmed, so blank or whitespace-only input gives the warning instead
            // of a lookup.
            var transNo = txtTransNo.Text?.Trim();
            if (string.IsNullOrEmpty(transNo))
            {
                DialogHelper.ShowWarning(Activity, Activity.Title, Resources.GetString(Resource.String.DepotTransferNumberRequired));
                return;
            }
            taskFragment.ExecuteGenericTask(() =>
            {
                controller.GetDepotTransfer(transNo);
                // A lookup counts as failed when no transfer is loaded or the loaded one has an
                // empty TransNo; the warning repeats the trimmed number.
                if (!controller.State.DepotTransferLoaded || string.IsNullOrEmpty(controller.State.DepotTransfer.TransNo))
                {
                    Activity.RunOnUiThread(() => DialogHelper.ShowWarning(Activity, Activity.Title, string.Format(Resources.GetString(Resource.String.NoResult), transNo)));
                }
            });
        }

        void AllocateItem()
        {
            // The lookup runs directly in the click handler; with no match, the warning shows the
            // text as typed, untrimmed.
            var item = new DepotTransferAllocationItemSearchHelper(Session).SearchForAllocationItem(txtItem.Text?.Trim());
            if (item == null)
            {
                DialogHelper.ShowWarning(Activity, Activity.Title, string.Format(Resources.GetString(Resource.String.NoResult), txtItem.Text));
                return;
            }
            // The first attempt passes both flags as false; the validation handler retries with
            // the second flag true after a service-due confirmation or the third true after a
            // stock override.
            taskFragment.AutoAllocate(item, false, false);
        }

        void StartAddItem()
        {
            var intent = new Intent(Activity, typeof(AddItemsActivity));
            // The add-item button is enabled only while a transfer is loaded, so DepotTransfer is
            // set here; the departure date travels as a string.
            intent.PutExtra(AddItemsActivity.TransNoKey, controller.State.DepotTransfer.TransNo);
            intent.PutExtra(AddItemsActivity.SDateKey, controller.State.DepotTransfer.DepartureDate.ToString());
            intent.PutExtra(AddItemsActivity.AllowServRepKey, controller.State.DepotTransfer.AllowDSServRep);
            StartActivityForResult(intent, AddItemRequestCode);
        }

        void RefreshScreen()
        {
            // This guard covers an Init that runs before the view exists and an event that arrives
            // before Init.
            if (controller == null || adapter == null)
                return;

            // "Loaded" needs both the state flag and a non-empty TransNo; the ?. covers a flag set
            // while DepotTransfer is null.
            var loaded = controller.State.DepotTransferLoaded && !string.IsNullOrEmpty(controller.State.DepotTransfer?.TransNo);
            // For example "T100 A - B", made of the number, the source depot, a dash and the
            // destination depot.
            lblTransfer.Text = loaded ? controller.State.DepotTransfer.TransNo + " " + controller.State.DepotTransfer.DepotFrom + " - " + controller.State.DepotTransfer.DepotTo : string.Empty;
            txtItem.Enabled = btnAllocate.Enabled = btnAddItem.Enabled = loaded;
            // With nothing loaded, the groups list is emptied and the save bar is hidden, so stale
            // groups are not shown.
            adapter.UpdateItems(loaded ? controller.State.DepotTransfer.DepotTransferGroups : new List<DepotTransferItem>());
            laySave.Visibility = loaded ? ViewStates.Visible : ViewStates.Gone;
            if (loaded)
            {
                // Subclasses are called only when a transfer is loaded, so EnableControls may
                // assume one.
                EnableControls();
            }
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            Activity?.RunOnUiThread(RefreshScreen);
        }

        void controller_AutoAllocationValidation(object sender, AutoAllocationValidationEventArgs e)
        {
            Activity?.RunOnUiThread(() =>
            {
                // Outcomes not listed here are ignored.
                switch (e.Result)
                {
                    case AutoAllocationResult.Success:
                        // On success the entry field is cleared for the next scan, and the groups
                        // are redrawn.
                        txtItem.Text = string.Empty;
                        RefreshScreen();
                        break;
                    case AutoAllocationResult.NoGroupForThisItem:
                        DialogHelper.ShowWarning(Activity, Activity.Title, Resources.GetString(Resource.String.ItemUnallocatable));
                        break;
                    case AutoAllocationResult.InsufficientStock:
                        DialogHelper.ShowWarning(Activity, Activity.Title, Resources.GetString(Resource.String.ItemFound_But_It_Is_Not_Available));
                        break;
                    case AutoAllocationResult.InsufficientStockCanOverride:
                        // Yes retries the same item with the override flag, and No does nothing.
                        DialogHelper.ShowYesNo(Activity, Activity.Title, Resources.GetString(Resource.String.Not_enough_stock_are_you_sure),
                            () => taskFragment.AutoAllocate(e.Item, false, true), () => { });
                        break;
                    case AutoAllocationResult.ServiceDue:
                        // Yes retries with the service flag set, and No abandons the allocation.
                        DialogHelper.ShowYesNo(Activity, Activity.Title, Resources.GetString(Resource.String.AllocationItemServiceDueChooseServiceLevels),
                            () => taskFragment.AutoAllocate(e.Item, true, false), () => { });
                        break;
                }
            });
        }

        class GroupAdapter : ModelAdapter<DepotTransferItem>
        {
            public GroupAdapter(Activity context, List<DepotTransferItem> items) : base(context, items) { }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var view = GetLayout(convertView, Resource.Layout.depottransferallocationitemrow);
                var item = this[position];
                view.FindViewById<TextView>(Resource.Id.TextView_ItemNo).Text = item.ItemNo;
                view.FindViewById<TextView>(Resource.Id.TextView_Description).Text = item.Desc;
                // Shows allocated over required, for example "2/5"; the status column is always
                // blank.
                view.FindViewById<TextView>(Resource.Id.TextView_Quantity).Text = item.QuantityAllocated + "/" + item.Quantity;
                view.FindViewById<TextView>(Resource.Id.TextView_Status).Text = string.Empty;
                return view;
            }
        }
    }
}
