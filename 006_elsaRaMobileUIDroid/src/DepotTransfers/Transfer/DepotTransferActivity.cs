/*
 * Drives the delivery of a depot transfer across two tabs that share one controller. OnCreate
 * takes the controller from a retained task fragment, or creates it there, and then builds the tab
 * manager. When the intent carries a transfer number, OnCreate removes that extra and starts a
 * lookup. Each tab fragment gets the controller back through InitializeFragment, and the items tab
 * redraws when the controller raises FormStateChanged. A tapped item opens a number picker keyed
 * by the item's RecId, and the picked value returns through NumberSelected. The signature tab is
 * enabled only once a transfer number is loaded.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.DepotTransfers.Transfer;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Common;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.DepotTransfers.Transfer
{
    /// <summary>
    /// Delivery of a depot transfer: the transfer named by TransNoKey (or looked up here) with its
    /// items (a tap changes an item's quantity), then the customer's signature; saving queues the delivery.
    /// </summary>
    [Activity(Label = "@string/DepotTransfer", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class DepotTransferActivity : ActivityBase, Interfaces.IFragmentActivity, NumberPickerFragment.INumberPickerListener
    {
        /// <summary>
        /// Intent extra carrying a transfer number; OnCreate reads it and then removes it.
        /// </summary>
        public const string TransNoKey = "TransNoKey";
        const string ItemsFragmentTag = "DepotTransferItemsFragment";
        const string SignatureFragmentTag = "DepotTransferSignatureFragment";

        DepotTransferTaskFragment taskFragment;
        DepotTransferController controller;
        TabManager tabManager;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Without a session, setup stops here and every field below stays null.
            if (Session == null)
                return;

            ActionBar?.SetDisplayHomeAsUpEnabled(true);
            // The controller lives on this task fragment, not on the activity, so a re-created
            // activity finds it under the same tag and keeps whatever transfer it holds.
            taskFragment = TaskFragment.GetFragment<DepotTransferTaskFragment>(FragmentManager, DepotTransferTaskFragment.FragmentTag);
            if (taskFragment.Controller == null)
            {
                controller = new DepotTransferController(Session);
                taskFragment.Controller = controller;
            }
            else
            {
                controller = taskFragment.Controller;
            }

            // Tabs are built through GetFragment from the tags added below, in that order: items
            // first, then signature.
            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(Resource.String.Items, ItemsFragmentTag);
            tabManager.AddFragment(Resource.String.Signature, SignatureFragmentTag);

            // A transfer handed over by the journey is looked up once.
            var transNo = Intent.GetStringExtra(TransNoKey);
            if (!string.IsNullOrWhiteSpace(transNo))
            {
                // The extra is removed before the lookup starts, so this Intent cannot trigger it
                // a second time.
                Intent.RemoveExtra(TransNoKey);
                // The lookup runs as a task on the task fragment; the items tab redraws when the
                // controller raises FormStateChanged, not from here.
                taskFragment.ExecuteGenericTask(() => controller.GetDepotTransfer(transNo));
            }
        }

        /// <summary>
        /// Factory the tab manager calls with a tag; any tag other than the two below gives null.
        /// </summary>
        Fragment GetFragment(string tag)
        {
            switch (tag)
            {
                case ItemsFragmentTag:
                    return new DepotTransferItemsFragment();
                case SignatureFragmentTag:
                    return new DepotTransferSignatureFragment();
            }
            return null;
        }

        /// <summary>
        /// The items fragment calls this from OnActivityCreated, so a fragment restored after
        /// re-creation is handed this activity's controller again.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            if (fragment is DepotTransferItemsFragment itemsFragment)
            {
                itemsFragment.Init(controller, taskFragment);
            }
            else if (fragment is DepotTransferSignatureFragment signatureFragment)
            {
                signatureFragment.Init(controller);
            }
        }

        /// <summary>
        /// Result of the picker opened by the items tab, where key is the item's RecId and memo is
        /// not used. A partial item with only RecId and Quantity is serialised and passed to the
        /// controller. Example: picking 3 on RecId "A1" sends an item with RecId "A1" and Quantity
        /// 3m.
        /// </summary>
        public void NumberSelected(double value, string memo, string key)
        {
            controller.HandleQuantityChange(new DepotTransferItem { RecId = key, Quantity = (decimal)value }.GetItemJSON());
        }

        /// <summary>
        /// Back first steps back through the tabs; only when there is nothing left to step back to
        /// is the controller's state reset and the screen closed.
        /// </summary>
        public override void OnBackPressed()
        {
            if (tabManager != null && tabManager.GoBack())
                return;

            controller.Reset();
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Up behaves like Back, so it also steps back through the tabs before closing.
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }

    /// <summary>
    /// Keeps the depot transfer controller across activity re-creation.
    /// </summary>
    internal class DepotTransferTaskFragment : TaskFragment
    {
        /// <summary>
        /// Tag under which both the activity and the signature tab look up this fragment, so they
        /// share one controller.
        /// </summary>
        internal const string FragmentTag = "DepotTransferTaskFragment";

        internal DepotTransferController Controller { get; set; }
    }

    /// <summary>
    /// The transfer's number and the items to deliver.
    /// </summary>
    internal class DepotTransferItemsFragment : Fragment
    {
        DepotTransferController controller;
        DepotTransferTaskFragment taskFragment;
        EditText txtTransNo;
        TextView lblTransfer;
        ListView lstItems;
        ItemAdapter adapter;

        public void Init(DepotTransferController controller, DepotTransferTaskFragment taskFragment)
        {
            // Init runs each time the activity is created; the handler is added only when the
            // controller differs, so the same controller never gets it twice.
            if (this.controller != controller)
            {
                this.controller = controller;
                controller.FormStateChanged += controller_FormStateChanged;
            }
            this.taskFragment = taskFragment;
            // Draws whatever the controller already holds, such as a transfer loaded before
            // re-creation.
            RefreshScreen();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.depot_transfer, container, false);
            txtTransNo = view.FindViewById<EditText>(Resource.Id.txtTransNo);
            lblTransfer = view.FindViewById<TextView>(Resource.Id.lblTransfer);
            lstItems = view.FindViewById<ListView>(Resource.Id.lstItems);
            view.FindViewById<Button>(Resource.Id.btnFind).Click += (sender, e) => FindTransfer();
            // Starts empty; RefreshScreen fills it from the controller.
            adapter = new ItemAdapter(Activity, new List<DepotTransferItem>());
            lstItems.Adapter = adapter;
            lstItems.ItemClick += (sender, e) =>
            {
                var item = adapter[e.Position];
                // The picker opens with the current quantity and, as its second value, the
                // original quantity (or the current one when there is none). RecId is passed as
                // the key that returns to the activity's NumberSelected.
                NumberPickerFragment.Display(FragmentManager, item.Desc, (double)item.Quantity, (double)(item.OriginalQuantity ?? item.Quantity), string.Empty, item.RecId, false, false);
            };
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // Once the activity exists, the fragment asks it for the controller and the task
            // fragment.
            base.OnActivityCreated(savedInstanceState);
            ((Interfaces.IFragmentActivity)Activity).InitializeFragment(this);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The controller can outlive this fragment on the task fragment, so the handler is
            // removed to stop calls into a destroyed fragment.
            if (controller != null)
                controller.FormStateChanged -= controller_FormStateChanged;
        }

        void FindTransfer()
        {
            // Trimmed, so an entry of only spaces counts as empty and shows the warning.
            var transNo = txtTransNo.Text?.Trim();
            if (string.IsNullOrEmpty(transNo))
            {
                DialogHelper.ShowWarning(Activity, Activity.Title, Resources.GetString(Resource.String.DepotTransferNumberRequired));
                return;
            }
            // The check runs inside the task, after the lookup. An empty TransNo on the
            // controller's transfer means nothing was found, and the warning is shown through
            // RunOnUiThread.
            taskFragment.ExecuteGenericTask(() =>
            {
                controller.GetDepotTransfer(transNo);
                if (string.IsNullOrEmpty(controller.State.DepotTransfer.TransNo))
                {
                    Activity.RunOnUiThread(() => DialogHelper.ShowWarning(Activity, Activity.Title, string.Format(Resources.GetString(Resource.String.NoResult), transNo)));
                }
            });
        }

        void RefreshScreen()
        {
            if (controller == null || adapter == null)
                return;

            var transfer = controller.State.DepotTransfer;
            // A transfer counts as loaded only with a non-empty TransNo. Otherwise the label is
            // cleared and the list emptied, and the list is also emptied when DeliveryItems is
            // null. Example: TransNo "T1", DepotFrom "A" and DepotTo "B" give the label "T1 A -
            // B".
            var loaded = !string.IsNullOrEmpty(transfer?.TransNo);
            lblTransfer.Text = loaded ? transfer.TransNo + " " + transfer.DepotFrom + " - " + transfer.DepotTo : string.Empty;
            adapter.UpdateItems(loaded && transfer.DeliveryItems != null ? transfer.DeliveryItems : new List<DepotTransferItem>());
        }

        void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Redraws through RunOnUiThread; when the fragment has no Activity, the null check
            // skips the redraw.
            Activity?.RunOnUiThread(RefreshScreen);
        }

        /// <summary>
        /// One row per delivery item, showing item number, description and quantity; the status
        /// column is always blank.
        /// </summary>
        class ItemAdapter : ModelAdapter<DepotTransferItem>
        {
            public ItemAdapter(Activity context, List<DepotTransferItem> items) : base(context, items) { }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var view = GetLayout(convertView, Resource.Layout.depottransferallocationitemrow);
                var item = this[position];
                view.FindViewById<TextView>(Resource.Id.TextView_ItemNo).Text = item.ItemNo;
                view.FindViewById<TextView>(Resource.Id.TextView_Description).Text = item.Desc;
                view.FindViewById<TextView>(Resource.Id.TextView_Quantity).Text = item.Quantity.ToString();
                view.FindViewById<TextView>(Resource.Id.TextView_Status).Text = string.Empty;
                return view;
            }
        }
    }

    /// <summary>
    /// The customer signs for the delivery; saving queues it and closes the screen.
    /// </summary>
    internal class DepotTransferSignatureFragment : SignatureFragmentCustomer<DepotTransferController, DepotTransferControllerState>
    {
        /// <summary>
        /// Controls are enabled only while a transfer with a non-empty TransNo is loaded.
        /// </summary>
        protected override bool CheckEnableControls() => !string.IsNullOrEmpty(controller.State.DepotTransfer?.TransNo);

        protected override void StartSave()
        {
            // The shared task fragment is looked up by tag. Finish is queued on the UI thread only
            // after SaveDepotTransfer returns, so an exception from saving leaves the screen open.
            TaskFragment.GetFragment<DepotTransferTaskFragment>(Activity.FragmentManager, DepotTransferTaskFragment.FragmentTag).ExecuteGenericTask(() =>
            {
                controller.SaveDepotTransfer();
                Activity.RunOnUiThread(Activity.Finish);
            });
        }
    }
}
