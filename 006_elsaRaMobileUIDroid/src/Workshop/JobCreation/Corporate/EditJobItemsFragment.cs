/*
 * Shows and edits the items of an existing job as a list bound to the controller's JobItems.
 * Adding an item opens the item selection screen, and tapping an item opens JobItemActivity. Items
 * travel to JobItemActivity as a JSON JobItemViewModel and come back the same way to update the
 * controller. The fragment subscribes to the controller's SupplierRecallsFound event in
 * SetUpControls and unsubscribes in OnDestroy. It saves the controller state on every pause. Jobs
 * whose header is Closed or Cancelled get a disabled add button and a disabled list.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Workshop.EditJob.Corporate;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobCreation;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.ItemSelection;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.JobItem;
using Newtonsoft.Json;
using System;
using System.Linq;
using AppResult = Android.App.Result;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate
{
    class EditJobItemsFragment : MVVMListFragmentBase<EditJobController>
    {
        /// <summary>
        /// Request codes matched against in OnActivityResult to tell which started screen has
        /// returned.
        /// </summary>
        public const int ItemSelectionRequestCode = 1;
        public const int JobItemRequestCode = 2;
        public const int ItemCreationRequestCode = 3;

        /// <summary>
        /// Shows the recall warning when the controller raises SupplierRecallsFound. The same
        /// instance is used to subscribe and to unsubscribe.
        /// </summary>
        SupplierRecallWarningManager supplierRecallWarningManager;

        /// <summary>
        /// Intent extra keys used to pass the serialized item, the header status and the edit flag
        /// to JobItemActivity, and to read the edited item back.
        /// </summary>
        public const string JobItemKey = "JobItemKey";
        public const string HeaderStatusKey = "HeaderStatusKey";
        public const string EditJobKey = "EditJobKey";

        public override int ViewId
        {
            get { return Resource.Layout.WorkshopJobCreationItemsFragment; }
        }

        public Button AddItem { get; private set; }

        protected override void SetUpControls()
        {
            // Registering the list enables the long-press context menu that offers deletion.
            RegisterForContextMenu(ListView);

            AddItem = view.FindViewById<Button>(Resource.Id.JobWizardItemAddButton);
            AddItem.Click += (object sender, System.EventArgs args) =>
            {
                OpenAddItemActivity();
            };

            supplierRecallWarningManager = new SupplierRecallWarningManager(Activity);
            controller.SupplierRecallsFound += supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;

            BindList();

            // For a Closed or Cancelled job, items can be neither added nor selected from the
            // list.
            if (controller.GetJobHeaderStatus() == WorksOrder.StatusEnum.Closed || controller.GetJobHeaderStatus() == WorksOrder.StatusEnum.Cancelled)
            {
                AddItem.Enabled = false;
                this.ListView.Enabled = false;
            }
        }

        public override void OnActivityResult(int requestCode, AppResult resultCode, Intent data)
        {
            switch (requestCode)
            {
                // An item selection result may carry a selected stock number, a created item
                // number, or both. Each non-blank value adds an item and opens it for editing.
                case ItemSelectionRequestCode:
                    if (resultCode == AppResult.Ok)
                    {
                        var stockNumber = data.GetStringExtra("SelectedItemKey");
                        var isDirectAllocation = data.GetBooleanExtra("IsDirectAllocationItemKey", false);
                        if (!string.IsNullOrWhiteSpace(stockNumber))
                        {
                            // A stock item with supplier recalls is neither added nor opened here.
                            if (!controller.DoesItemHaveSupplierRecalls(stockNumber))
                            {
                                controller.AddNewItem(stockNumber, false, isDirectAllocation);
                                // The last entry of JobItems is opened as the item just added.
                                OpenJobItemActivity(controller.JobItems.Last());
                            }
                    }

                        var createdItemNumber = data.GetStringExtra("CreatedItemKey");
                        if (!string.IsNullOrWhiteSpace(createdItemNumber))
                        {
                            // Created items are added with the second argument true and without
                            // the direct-allocation flag.
                            controller.AddNewItem(createdItemNumber, true);
                            OpenJobItemActivity(controller.JobItems.Last());
                        }
                        return;
                    }
                    break;
                case JobItemRequestCode:
                    if (resultCode == AppResult.Ok)
                    {
                        // A blank or missing item string is ignored, but the result still counts
                        // as handled and skips the base handler.
                        var jobItem = data.GetStringExtra(JobItemKey);
                        if (!string.IsNullOrWhiteSpace(jobItem))
                        {
                            var workshopJob = JsonConvert.DeserializeObject<JobItemViewModel>(jobItem);
                            controller.UpdateItem(workshopJob);
                        }
                        return;
                    }
                    break;
            }

            // Non-OK results and other request codes are passed to the base handler.
            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void OpenAddItemActivity()
        {
            var intent = new Intent(Activity, typeof(ItemSelectionActivity));
            intent.PutExtra("AccountNumberKey", controller.AccountCode);
            intent.PutExtra("JobTypeKey", JsonConvert.SerializeObject(controller.GetJobType()));
            // Tells the selection screen whether the job already contains a direct allocation
            // item.
            intent.PutExtra("HasDirectAllocationItemKey", controller.JobItems.Any(a => a.Type == WorksOrderItem.TypeEnum.DirectAllocation));
            StartActivityForResult(intent, ItemSelectionRequestCode);
        }

        private void BindList()
        {
            // The adapter draws its rows from JobItems, with GetAdapter building each row.
            ListAdapter = controller.JobItems.GetAdapter(GetAdapter);
        }

        /// <summary>
        /// Reuses the recycled row view when one is given and otherwise inflates the row layout. It
        /// then fills in the description, the sub group, and a line that joins the item number with
        /// the serial number.
        /// </summary>
        private View GetAdapter(int position, WorksOrderItem item, View view)
        {
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.WorkshopJobCreationItemListRowLayout, null);
            }

            view.FindViewById<TextView>(Resource.Id.JobWizardItemDescriptionTextView).Text = TextHelper.AppendDetails(string.Empty, false, string.Empty, item.Description);
            var subGroup = view.FindViewById<TextView>(Resource.Id.JobWizardItemSubGroupTextView);
            subGroup.Text = TextHelper.AppendDetails(string.Empty, false, Strings.SubGroup, item.SubGrp);
            SetTextVisibility(subGroup);
            var itemNoSerialNoText = TextHelper.AppendDetails(string.Empty, true, Strings.ItemNumber, item.ItemNo);
            view.FindViewById<TextView>(Resource.Id.JobWizardItemItemSerialNoTextView).Text = TextHelper.AppendDetails(itemNoSerialNoText, true, Strings.SerialNo, item.SerialNo);

            return view;

            void SetTextVisibility(TextView textView)
            {
                // Gone rather than Invisible, so an empty sub group line takes up no space in the
                // row.
                textView.Visibility = string.IsNullOrWhiteSpace(textView.Text) ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The click position indexes JobItems, the same list the adapter displays.
            var item = controller.JobItems[position];
            OpenJobItemActivity(item);
        }

        private void OpenJobItemActivity(WorksOrderItem jobItem)
        {
            // The view model carries the item together with the selected header type and account
            // code, serialized to JSON for the intent.
            var jobItemViewModel = JsonConvert.SerializeObject(new JobItemViewModel(jobItem, controller.SelectedHeaderType, controller.AccountCode));

            var intent = new Intent(Activity, typeof(JobItemActivity));
            intent.PutExtra(JobItemKey, jobItemViewModel);
            string jobStatus = JsonConvert.SerializeObject(controller.GetHeaderStatus());
            intent.PutExtra(HeaderStatusKey, jobStatus);
            // Marks the item screen as opened from job editing.
            intent.PutExtra(EditJobKey, true);
            StartActivityForResult(intent, JobItemRequestCode);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            Activity.MenuInflater.Inflate(Resource.Menu.JobItemContextMenu, menu);
            // Delete is the enabled entry in the item context menu.
            menu.FindItem(Resource.Id.delete).SetEnabled(true);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.delete)
            {
                // The long-pressed row position is used as the index into JobItems to choose which
                // item to remove.
                int position = ((AdapterView.AdapterContextMenuInfo) item.MenuInfo).Position;
                var itemToRemove = controller.JobItems[position];
                controller.RemoveItem(itemToRemove);

                return true;
            }

            return base.OnContextItemSelected(item);
        }

        public override void OnDestroy()
        {
            controller.SupplierRecallsFound -= supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;
            base.OnDestroy();
        }

        public override void OnPause()
        {
            // The controller state is saved each time the fragment pauses.
            controller.SaveControllerState();
            base.OnPause();
        }
    }
}
