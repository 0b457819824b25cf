/*
 * Shows the job's items in a list and manages adding, editing and deleting them through the shared
 * controller. The Add button starts item selection; its result adds an item to controller.JobItems
 * and then opens that item in JobItemActivity. JobItemActivity returns the edited item as JSON,
 * which goes back to the controller. A long press offers delete after a confirmation dialog. The
 * supplier-recall handler is attached in SetUpControls and detached in OnDestroy, and controller
 * state is saved on every pause.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobCreation;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.ItemSelection;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.JobItem;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate
{
    internal class JobCreationItemsFragment : MVVMListFragmentBase<JobCreationController>
    {
        public override int ViewId => Resource.Layout.FragmentJobCreationItems;

        public Button AddItem { get; private set; }
        private SupplierRecallWarningManager supplierRecallWarningManager;

        /// <summary>
        /// Request codes let OnActivityResult tell the two child activities' results apart; the key
        /// constants name intent extras that JobItemActivity shares with this fragment.
        /// </summary>
        public const int ItemSelectionRequestCode = 1;
        public const int JobItemRequestCode = 2;
        public const int ItemCreationRequestCode = 3;
        public const string JobItemKey = "JobItemKey";
        public const string HeaderStatusKey = "HeaderStatusKey";

        protected override void SetUpControls()
        {
            // Registering the list is what makes a long press raise OnCreateContextMenu and
            // OnContextItemSelected for a row.
            RegisterForContextMenu(ListView);

            AddItem = view.FindViewById<Button>(Resource.Id.btnAdditem);
            AddItem.Click += (sender, args) => OpenAddItemActivity();

            supplierRecallWarningManager = new SupplierRecallWarningManager(Activity);
            // Subscribed here and removed in OnDestroy; keep the two in step so the handler is not
            // left attached after the fragment is gone.
            controller.SupplierRecallsFound += supplierRecallWarningManager.ShowItemHasSupplierRecallsMessage;

            BindList();
        }

        /// <summary>
        /// Both result codes are handled only when the result is Ok; any other result, including
        /// Cancel for those codes, falls through the guarded cases to the base class.
        /// </summary>
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                // One result may carry an existing item key, a newly created item key, or both.
                // Each key present is handled on its own and adds one item.
                case ItemSelectionRequestCode when (int)resultCode == (int)Result.Ok:
                    string selectedItemKey = data.GetStringExtra("SelectedItemKey");
                    bool isDirectAllocationItem = data.GetBooleanExtra("IsDirectAllocationItemKey", false);
                    // An existing item is added only if the controller reports no supplier recalls
                    // for its key; otherwise nothing is added and no item screen opens.
                    if (!string.IsNullOrWhiteSpace(selectedItemKey) && !controller.DoesItemHaveSupplierRecalls(selectedItemKey))
                    {
                        controller.AddNewItem(selectedItemKey, false, isDirectAllocationItem);
                        // Last() assumes AddNewItem appends the new item to the end of JobItems,
                        // so the item just added is the one opened.
                        OpenJobItemActivity(controller.JobItems.Last());
                    }

                    string createdItemKey = data.GetStringExtra("CreatedItemKey");
                    if (!string.IsNullOrWhiteSpace(createdItemKey))
                    {
                        // The second argument is true for created items and false for selected
                        // ones, and created items never pass the direct-allocation flag.
                        controller.AddNewItem(createdItemKey, true, false);
                        OpenJobItemActivity(controller.JobItems.Last());
                    }

                    break;

                case JobItemRequestCode when (int)resultCode == (int)Result.Ok:
                    string jobItemJson = data.GetStringExtra(JobItemKey);
                    // A blank payload leaves the list unchanged. The early return has the same
                    // effect as a break here.
                    if (string.IsNullOrWhiteSpace(jobItemJson))
                    {
                        return;
                    }

                    // The payload is the JobItemViewModel that OpenJobItemActivity serialised,
                    // after the user edited it.
                    var jobItem = JsonConvert.DeserializeObject<JobItemViewModel>(jobItemJson);
                    controller.UpdateItem(jobItem);
                    break;

                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        private void OpenAddItemActivity()
        {
            var intent = new Intent(Activity, typeof(ItemSelectionActivity));
            intent.PutExtra("AccountNumberKey", controller.AccountCode);
            intent.PutExtra("JobTypeKey", JsonConvert.SerializeObject(controller.GetJobType()));
            // Tells the selection screen whether the job already holds a DirectAllocation item.
            // For example, a job with one such item sends true.
            intent.PutExtra("HasDirectAllocationItemKey", controller.JobItems.Any(a => a.Type == WorksOrderItem.TypeEnum.DirectAllocation));
            StartActivityForResult(intent, ItemSelectionRequestCode);
        }

        /// <summary>
        /// The adapter reads rows straight from controller.JobItems, so list positions match
        /// indexes in that collection.
        /// </summary>
        private void BindList() => ListAdapter = controller.JobItems.GetAdapter(GetAdapter);

        private View GetAdapter(int position, WorksOrderItem item, View view)
        {
            // Hides a label whose text is blank so an empty line takes no space in the row.
            void SetTextVisibility(TextView textView) => textView.Visibility = string.IsNullOrWhiteSpace(textView.Text) ? ViewStates.Gone : ViewStates.Visible;

            // A recycled row view is reused and only its texts are rewritten. A new row is
            // inflated only when none is passed in.
            if (view == null)
            {
                view = Activity.LayoutInflater.Inflate(Resource.Layout.RowJobItemHeaderSelection, null);
            }

            view.FindViewById<TextView>(Resource.Id.txtRowJobItemDescriptionValue).Text = TextHelper.AppendDetails(string.Empty, false, string.Empty, item.Description);
            var txtRowJobItemSubGroupAndDescriptionValue = view.FindViewById<TextView>(Resource.Id.txtRowJobItemSubGroupAndDescriptionValue);
            txtRowJobItemSubGroupAndDescriptionValue.Text = TextHelper.AppendDetails(string.Empty, false, Strings.SubGroup, item.SubGrp);
            SetTextVisibility(txtRowJobItemSubGroupAndDescriptionValue);

            // The number and serial line is built in two steps: the item number goes into an empty
            // string, and the serial number is then appended to that result.
            string numAndSerialNoValues = TextHelper.AppendDetails(string.Empty, true, Strings.ItemNumber, item.ItemNo);
            view.FindViewById<TextView>(Resource.Id.txtRowJobItemNumberAndSerialNoValues).Text = TextHelper.AppendDetails(numAndSerialNoValues, true, Strings.SerialNo, item.SerialNo);
            return view;
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The position indexes JobItems directly, which relies on the adapter being built from
            // that same collection in BindList.
            WorksOrderItem jobItem = controller.JobItems[position];
            OpenJobItemActivity(jobItem);
        }

        private void OpenJobItemActivity(WorksOrderItem jobItem)
        {
            // The item is wrapped with the header type and account code so the item screen has
            // that job context. The edited copy comes back under the same JobItemKey.
            string jobItemJson = JsonConvert.SerializeObject(new JobItemViewModel(jobItem, controller.SelectedHeaderType, controller.AccountCode));

            var intent = new Intent(Activity, typeof(JobItemActivity));
            intent.PutExtra(JobItemKey, jobItemJson);

            string headerStatusJson = JsonConvert.SerializeObject(controller.GetHeaderStatus());
            intent.PutExtra(HeaderStatusKey, headerStatusJson);

            StartActivityForResult(intent, JobItemRequestCode);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            Activity.MenuInflater.Inflate(Resource.Menu.OnlineDeleteMenu, menu);

            // The delete entry is enabled explicitly on every row, whatever state the inflated
            // menu defines.
            menu.FindItem(Resource.Id.menu_delete).SetEnabled(true);
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_delete)
            {
                var menuInfo = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
                // Removal happens only in the confirm callback. Declining the dialog leaves the
                // list unchanged.
                DialogHelper.ShowAreYouSure(Activity, Resources.GetString(Resource.String.deletethisrecord), (sender, args) =>
                {
                    // The row position was captured when the menu opened and is used as an index
                    // into JobItems when the user confirms.
                    int listIdex = menuInfo.Position;
                    WorksOrderItem itemToDelete = controller.JobItems[listIdex];
                    controller.RemoveItem(itemToDelete);
                });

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
            // State is saved before the base pause runs, so the current item list is stored
            // whenever the fragment leaves the foreground.
            controller.SaveControllerState();
            base.OnPause();
        }
    }
}
