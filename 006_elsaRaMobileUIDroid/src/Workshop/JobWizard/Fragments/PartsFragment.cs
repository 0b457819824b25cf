/*
 * Shows the job wizard's part allocations as a list and lets the user add parts, remove them, edit
 * quantities and, when the option is on, pick approved parts from a grouped, searchable panel. The
 * JobWizardController passed to Init owns the form state. The fragment subscribes to the
 * controller's FormStateChanged and UpdatePONumber events, and both handlers redraw through
 * RunOnUiThread. Child screens are started with three request codes, and OnActivityResult routes
 * each result back into the controller or the list. The approved-parts panel shares the screen
 * with the allocation list; ShowApprovedParts and HideApprovedParts swap which views and buttons
 * are visible.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using System.Collections;
using UniversalImageLoader.Core;
using Newtonsoft.Json;
using elsaRa.Mobile.Core;
using Android.Content;
using elsaRa.Mobile.AppBusinessServices;
using Android.Media;
using Android.Graphics.Drawables;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using GalaSoft.MvvmLight.Messaging;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
using elsaRa.Mobile.UI.Droid.AdapterBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.JobWizard.AddItem;
using elsaRa.Mobile.UI.Droid.Barcode;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments
{
    [Obsolete]
    class PartsFragment : ListFragment
    {
        /// <summary>
        /// Set by Init and kept across repeated Init calls. OnPause uses it without a null check,
        /// so Init must have run before the fragment is first paused.
        /// </summary>
        JobWizardController controller;
        /// <summary>
        /// Rebuilt on every Init. The context menu handlers and HandleResultPartsQuantity index
        /// into it by list position.
        /// </summary>
        AllocationAdapter adapter;

        Button btnAdd;
        Button btnAddApproved;// Add button for Add approved part screen
        Button btnRefresh;
        
        Button btnAddParts; // Add button to add part to controller
        Button btnBackButtonApproved; // Back button for Add approved part screen
        /// <summary>
        /// Created anew each time ShowApprovedParts runs. SearchForItem needs it to be non-null, so
        /// the panel must have been shown at least once before a search.
        /// </summary>
        ExpandableListViewAdapter expandableAdapter;// Expandable List adapter used in Test screen
        ExpandableListView expandableListView;
        LinearLayout partsLinearLayout;
        BarcodeButton btnBarcode;
        EditText edtApprovedPartsIdentifier;
        ImageButton btnSearch;

        /// <summary>
        /// Request codes passed to StartActivityForResult and to the barcode scanner, then matched
        /// in OnActivityResult. They must stay distinct within this fragment.
        /// </summary>
        const int RequestCodeAddItem = 1;
        const int RequestCodePartsQuantity = 2;
        const int PartsBarcodeSearchRequestCode = 3;
       
        public void Init(JobWizardController controller)
        {
            // Subscribing only when a different controller arrives keeps repeated Init calls with
            // the same controller from attaching the handlers twice.
            if (this.controller != controller)
            {
                this.controller = controller;
                this.controller.FormStateChanged += controller_FormStateChanged;
                this.controller.UpdatePONumber += controller_UpdatePONumber;
            }

            // The adapter is replaced on every call, even for the same controller, so the list
            // matches GetVisibleAllocations at the moment Init runs.
            adapter = new AllocationAdapter(Activity, this.controller.GetVisibleAllocations());
            ListAdapter = adapter;

            // ListView and the buttons exist only after OnCreateView has inflated the layout and
            // SetupControls has run, so Init must be called after that.
            ListView.Divider = null;
            // Refresh is shown only when PO requests are enabled. HideApprovedParts applies the
            // same rule when the panel closes.
            btnRefresh.Visibility = controller.session.MobileSystemOptions.PORequest ? ViewStates.Visible : ViewStates.Gone;
            btnAddApproved.Visibility = controller.session.MobileSystemOptions.EnabledApprovedParts ? ViewStates.Visible : ViewStates.Gone;
            if(controller.session.MobileSystemOptions.EnabledApprovedParts)
            {
                Activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            }
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this, OnCreateOptionsMenu is not called and the view-all and backorders-only
            // filter items never appear.
            SetHasOptionsMenu(true);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(elsaRa.Mobile.UI.Droid.Resource.Layout.PartsLayout, container, false);
            SetupControls(v);
            return v;
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);


            // Only a host that implements IFragmentActivity gets the chance to set up this
            // fragment once the activity exists.
            if (Activity is Interfaces.IFragmentActivity fragActivity)
            {
                fragActivity.InitializeFragment(this);
            }

            // Registering the list enables the long-press menu that OnCreateContextMenu builds.
            RegisterForContextMenu(ListView);
        }
        public override void OnPause()
        {
            base.OnPause();
            // The controller state is saved every time the fragment leaves the foreground.
            UpdateState();
            controller.SaveState();
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            // Guarded because the fragment can be destroyed before Init ever set a controller.
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.UpdatePONumber -= controller_UpdatePONumber;
            }
        }
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case RequestCodeAddItem:
                    // The controller is reinitialised whatever the result code, so a cancelled add
                    // still triggers this reload.
                    controller.Initialize();
                    break;
                case RequestCodePartsQuantity:
                    // The quantity screen's CANCELLED extra decides whether to apply the result,
                    // not resultCode, and a missing flag counts as not cancelled. Missing
                    // quantity, to-follow or position extras default to 0, which would write 0 and
                    // 0 onto row 0.
                    if (!data.GetBooleanExtra("CANCELLED", false))
                    {
                        double quantity = data.GetDoubleExtra("QUANTITYKEY", 0);
                        double quantityToFollow = data.GetDoubleExtra("TOFOLLOWKEY", 0);
                        // POSITIONKEY echoes the row index sent from OnListItemClick, so the edit
                        // lands on the tapped row only if the list has not been rebuilt in the
                        // meantime.
                        int position = data.GetIntExtra("POSITIONKEY", 0);
                        HandleResultPartsQuantity(quantity, position, quantityToFollow);
                    }
                    break;
                case PartsBarcodeSearchRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        string scanResult = data.GetStringExtra("SCAN_RESULT");
                        // A successful scan first opens the approved-parts panel, which creates
                        // expandableAdapter. It then feeds the code through the same search the
                        // search button uses.
                        if (scanResult != null)
                        {
                            ShowApprovedParts();
                            edtApprovedPartsIdentifier.Text = scanResult;
                            SearchForItem();
                        }
                    }
                    break;
                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(elsaRa.Mobile.UI.Droid.Resource.Menu.PartsMenu, menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case elsaRa.Mobile.UI.Droid.Resource.Id.menu_view_all:
                    // false shows all allocations and true shows backorders only.
                    controller.SetAllocationFilter(false);
                    break;
                case elsaRa.Mobile.UI.Droid.Resource.Id.menu_view_backorders_only:
                    controller.SetAllocationFilter(true);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);
            Activity.MenuInflater.Inflate(elsaRa.Mobile.UI.Droid.Resource.Menu.PartsContextMenu, menu);

            // Position is the row index in the adapter. Remove is disabled for read-only
            // allocations; the other items in PartsContextMenu stay as inflated.
            var info = (AdapterView.AdapterContextMenuInfo)menuInfo;
            int position = info.Position;
            JobWizardFormStateAllocation allocation = adapter[position];

            menu.FindItem(elsaRa.Mobile.UI.Droid.Resource.Id.menu_remove_allocation).SetEnabled(!allocation.ReadOnly);
        }
        public override bool OnContextItemSelected(IMenuItem item)
        {
            var info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            int position = info.Position;
            JobWizardFormStateAllocation allocation = adapter[position];

            switch (item.ItemId)
            {
                case elsaRa.Mobile.UI.Droid.Resource.Id.menu_remove_allocation:

                    // Only the Remove item is handled here; every other item falls through to the
                    // base class.
                    controller.RemoveAllocation(allocation);
                    return true;
            }

            return base.OnContextItemSelected(item);
        }
        /// <summary>
        /// Logic on parts tap. Opens the quantity editor for allocations that are not completed.
        /// </summary>
        /// <param name="l"></param>
        /// <param name="v"></param>
        /// <param name="position"></param>
        /// <param name="id"></param>
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            elsaRa.Mobile.Core.Session session = elsaRa.Mobile.Core.SessionLocator.GetSession();
            // Editing is allowed only for the Elsara product type with the CanRemoveWOPAlloc
            // licence. Otherwise a tap does nothing and shows no message.
            if (session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.Elsara
                && session.Userlicence.CanRemoveWOPAlloc)
            {
                JobWizardFormStateAllocation item = ((AllocationAdapter)ListAdapter)[position];

                // Completed allocations can't be edited.
                if (item.Status != "Completed")
                {
                    // The current quantity, issued and to-follow values go to the editor along
                    // with the item's description and number. POSITIONKEY is read back in
                    // OnActivityResult to find the row.
                    Intent partsQuantityActivity = new Intent(Activity, typeof(PartsQuantityActivity));
                    partsQuantityActivity.PutExtra("QUANTITYKEY", item.Quantity);
                    partsQuantityActivity.PutExtra("ISSUEDKEY", item.Issued);
                    partsQuantityActivity.PutExtra("TOFOLLOWKEY", item.ToFollow);
                    partsQuantityActivity.PutExtra("ITEMDESCKEY", item.ItemDesc);
                    partsQuantityActivity.PutExtra("ITEMKEY", item.ItemNo);
                    partsQuantityActivity.PutExtra("POSITIONKEY", position);

                    StartActivityForResult(partsQuantityActivity, RequestCodePartsQuantity);
                }
                else
                {
                    Toast.MakeText(Activity, Resources.GetString(Resource.String.part_cannot_be_removed), ToastLength.Short).Show();
                }
            }
        }

        /// <summary>
        /// Setup controls.
        /// </summary>
        /// <param name="v"></param>
        void SetupControls(View v)
        {
            this.btnAdd = v.FindViewById<Button>(Resource.Id.buttonLabel);
            this.btnAdd.Click += btnAdd_Click;

            this.btnAddApproved = v.FindViewById<Button>(Resource.Id.buttonLabel2);
            this.btnAddApproved.Click += BtnAddApproved_Click;

            this.btnRefresh = v.FindViewById<Button>(Resource.Id.btnRefresh);
            this.btnRefresh.Click += BtnRefresh_Click;

            btnSearch = v.FindViewById<ImageButton>(Resource.Id.btnSearch);
            btnSearch.Click += BtnSearch_Click;

            this.btnBarcode = v.FindViewById<BarcodeButton>(Resource.Id.btnBarcode);
            // The scanner is tied to this fragment with PartsBarcodeSearchRequestCode, the code
            // that OnActivityResult matches to handle a scan.
            this.btnBarcode.SetupScanner(this, PartsBarcodeSearchRequestCode);

            this.btnAddParts = v.FindViewById<Button>(Resource.Id.btnAddParts);
            this.btnAddParts.Click += BtnAddParts_Click;

            this.btnBackButtonApproved = v.FindViewById<Button>(Resource.Id.btnBackButtonApprovedParts);
            this.btnBackButtonApproved.Click += BtnBackButtonApproved_Click;

            this.partsLinearLayout = v.FindViewById<LinearLayout>(Resource.Id.partsLinearLayout);
            // The approved-parts panel starts hidden. ShowApprovedParts and HideApprovedParts
            // toggle it.
            this.partsLinearLayout.Visibility = ViewStates.Gone;

            this.edtApprovedPartsIdentifier = v.FindViewById<EditText>(Resource.Id.edtMainBarcode);

            // No adapter is attached here; ShowApprovedParts creates one each time the panel
            // opens.
            this.expandableListView = v.FindViewById<ExpandableListView>(Resource.Id.expandable_test_list);
        }

        /// <summary>
        /// To handle back click for the Add approved parts screen.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void BtnBackButtonApproved_Click(object sender, EventArgs e)
        {
            HideApprovedParts();
        }

        /// <summary>
        /// To handle finish click for the Add approved parts screen.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void BtnAddParts_Click(object sender, EventArgs e)
        {
            // Saves the parts picked in the panel without forcing a refresh, then reinitialises
            // the controller before returning to the allocation list.
            bool forceRefresh = false;
            controller.SaveParts(forceRefresh);
            controller.Initialize();
            HideApprovedParts();
        }
        /// <summary>
        /// Search for the item based on the enetered code from edit text
        /// </summary>
        private void SearchForItem()
        {
            // The typed or scanned text goes to the controller. Only the first match is scrolled
            // to; with no match the list is just redrawn.
            IList<ApprovedPartsResult> foundSpareParts = controller.SearchForItem(edtApprovedPartsIdentifier.Text);

            if (foundSpareParts.Count > 0)
            {
                FindPositionToSmoothScrollAndHightlight(foundSpareParts.FirstOrDefault());
            }

            // Runs even when nothing matched, and requires expandableAdapter, which exists only
            // after ShowApprovedParts.
            expandableAdapter.NotifyDataSetChanged();

            // The box is cleared after every search, so the next scan or entry starts empty.
            edtApprovedPartsIdentifier.Text = string.Empty;
        }

        /// <summary>
        /// Based on the searched results find the position of the row containing the item searched for and expand the group and move to the particular position.
        /// </summary>
        /// <param name="foundSpareParts"></param>
        private void FindPositionToSmoothScrollAndHightlight(ApprovedPartsResult foundSpareParts)
        {
            // FindPositionForElement returns a pair: index 0 is the group and index 1 is the child
            // within that group.
            var listgroupChild = expandableAdapter.FindPositionForElement(foundSpareParts);
            var groupPosition = listgroupChild[0];
            var childPosition = listgroupChild[1];

            // The group is expanded first because a child of a collapsed group has no flat
            // position. For example, group 2, child 3, with groups 0 and 1 collapsed, maps to flat
            // position 2 + 1 + 3 = 6.
            expandableListView.ExpandGroup(groupPosition);
            // Scrolls to the flattened position, which counts the groups and children above it.
            expandableListView.SmoothScrollToPosition(expandableListView.GetFlatListPosition(ExpandableListView.GetPackedPositionForChild(groupPosition, childPosition)));
        }

        /// <summary>
        /// On event from controller's form state changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void controller_FormStateChanged(object sender, EventArgs e)
        {
            // Skipped when the fragment is detached and Activity is null. The refresh is posted to
            // the UI thread because it touches views.
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    RefreshState();
                });
            }
        }
        void controller_UpdatePONumber(object sender, JobWizardController.AddPONumberToPartEventArgs e)
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    // Applies the PO number to the identified part, then rebuilds the adapter's
                    // rows from the visible allocations and redraws the list.
                    this.controller.RefreshPart(e.PartRecid, e.ParentRecid, e.PONumber);
                    this.adapter.UpdateItems(this.controller.GetVisibleAllocations());
                    this.adapter.NotifyDataSetChanged();
                });
            }
        }
        /// <summary>
        /// Refresh fragment state.
        /// </summary>
        void RefreshState()
        {
            // Does nothing until the fragment's view exists.
            if (this.View != null)
            {
                Button btnAdd = this.View.FindViewById<Button>(Resource.Id.buttonLabel);
                // Add is disabled with a no-items label when no job item is selected. btnAdd_Click
                // reads SelectedItem.ItemNo and needs a selected item.
                if (controller.State.SelectedItem == null)
                {
                    btnAdd.Text = Activity.Resources.GetString(Resource.String.no_items_in_job);
                    btnAdd.Enabled = false;
                }
                else
                {
                    btnAdd.Text = Activity.Resources.GetString(Resource.String.add_spare_part);
                    btnAdd.Enabled = true;
                }

                adapter.UpdateItems(this.controller.GetVisibleAllocations());
            }
        }
        void UpdateState()
        {

        }
        /// <summary>
        /// On add button tap.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnAdd_Click(object sender, EventArgs e)
        {
            Intent addItem = new Intent(Activity, typeof(AddItemActivity));
            // The whole job is sent as JSON, together with the selected item's rec id and item
            // number.
            string jobJson = JsonConvert.SerializeObject(controller.State.Job);
            addItem.PutExtra("JobJsonKey", jobJson);
            addItem.PutExtra("ParentRecId", controller.State.SelectedItemRecId);
            addItem.PutExtra("ItemNumber", controller.State.SelectedItem.ItemNo);
            addItem.PutExtra("FromCreation", false);
            StartActivityForResult(addItem, RequestCodeAddItem);
        }
        private void BtnSearch_Click(object sender, EventArgs e)
        {
            // Hides the soft keyboard attached to the identifier box, then runs the same search
            // used for scans.
            InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(edtApprovedPartsIdentifier.WindowToken, 0);
            SearchForItem();

        }

        private void BtnRefresh_Click(object sender, EventArgs e)
        {
            // Refreshing parts needs a connection. Offline, the user gets a warning and nothing is
            // requested.
            if (controller.session.Online)
            {
                // The refresh runs through the JobWizardTaskFragment found under that tag, not in
                // this fragment.
                var taskFragment = elsaRa.Mobile.UI.Droid.Support.TaskFragment.GetFragment<JobWizardTaskFragment>(FragmentManager, "JobWizardTaskFragment");
                taskFragment.RefreshParts();
            }
            else
            {
                DialogHelper.ShowWarning(Activity, string.Empty, Activity.Resources.GetString(Resource.String.warning_online_only_task));
            }
        }

        /// <summary>
        /// To handle Add Approved button click.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void BtnAddApproved_Click(object sender, EventArgs e)
        {
            ShowApprovedParts();
        }

        /// <summary>
        /// Show approved parts screen for the add approved button
        /// </summary>
        private void ShowApprovedParts()
        {
            this.partsLinearLayout.Visibility = ViewStates.Visible;
            // Loads the approved parts into controller.State.Parts, which the grouping below
            // reads, so this call must come first.
            controller.GetApprovedPartsForAllocation();

            //Group result by subcategory to show the parts
            var subCategoryParts = from p in controller.State.Parts group p by p.SubGrpDesc into subcategory select subcategory;

            // A new adapter is built each time from the groups and the shared form state. Groups
            // appear in the order their SubGrpDesc first occurs in State.Parts.
            this.expandableAdapter = new ExpandableListViewAdapter(Activity, subCategoryParts, this.controller.State);
            this.expandableListView.SetAdapter(expandableAdapter);

            // While the panel is open, the allocation list and its buttons are hidden and Add
            // Parts is shown in their place.
            this.btnAdd.Visibility = ViewStates.Gone;
            this.btnAddParts.Visibility = ViewStates.Visible;
            this.btnAddApproved.Visibility = ViewStates.Gone;
            this.btnRefresh.Visibility = ViewStates.Gone;
            this.ListView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Hide approved parts and show the allocated parts
        /// </summary>
        private void HideApprovedParts()
        {
            this.partsLinearLayout.Visibility = ViewStates.Gone;
            this.btnAddParts.Visibility = ViewStates.Gone;
            this.btnAdd.Visibility = ViewStates.Visible;
            this.btnAddApproved.Visibility = ViewStates.Visible;
            // Refresh follows the same PORequest rule as in Init.
            this.btnRefresh.Visibility = controller.session.MobileSystemOptions.PORequest ? ViewStates.Visible : ViewStates.Gone;
            this.ListView.Visibility = ViewStates.Visible;
        }

        #region Adapter
        /// <summary>
        /// Each row shows the allocation's description, its details text, and a quantity that adds
        /// QtyBack to Quantity. For example, Quantity 2 with QtyBack 1 displays 3.
        /// </summary>
        class AllocationAdapter : elsaRa.Mobile.UI.Droid.AdapterBaseClasses.ModelAdapter<JobWizardFormStateAllocation>
        {
            public AllocationAdapter(Activity context, List<JobWizardFormStateAllocation> items)
                : base(context, items)
            {
            }
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = GetLayout(convertView, elsaRa.Mobile.UI.Droid.Resource.Layout.PartsItem);

                JobWizardFormStateAllocation item = this[position];

                view.FindViewById <TextView>(elsaRa.Mobile.UI.Droid.Resource.Id.list_header).Text = item.GetDescription();
                view.FindViewById<TextView>(elsaRa.Mobile.UI.Droid.Resource.Id.list_description).Text = CommonStringLocator.GetDetails(item);
                view.FindViewById<TextView>(elsaRa.Mobile.UI.Droid.Resource.Id.parts_quantity).Text = ( item.QtyBack + item.Quantity ).ToString();

                return view;
            }
        }
        #endregion

        /// <summary>
        /// Writes the edited values onto the allocation at that list position, flags
        /// QuantityUpdated and redraws the list. No controller method is called here.
        /// </summary>
        private void HandleResultPartsQuantity(double Quantity, int Position, double QuantityToFollow)
        {
            JobWizardFormStateAllocation item = ((AllocationAdapter)ListAdapter)[Position];
            item.Quantity = Quantity;
            item.ToFollow = QuantityToFollow;
            item.QuantityUpdated = true;
            adapter.NotifyDataSetChanged();
        }
    }

}
