/*
 * Android fragment for editing one job item. SetUpControls looks up the spinners, checkbox,
 * quantity control and memo, and binds them to a JobItemController. Spinner selections write
 * indexes into the controller. Changes to TypeIndex run ProcessTypeIndexChange, which may run an
 * advanced availability check and roll the type back. Saving validates the item and returns the
 * controller's view model string to the calling activity as an intent extra. The controller can
 * also ask the fragment to rerun type processing or saving with a depot override flag, through the
 * events subscribed in OnActivityCreated and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.QuantityControl;
using static elsaRa.Mobile.UI.Droid.Support.DialogHelper;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.JobItem
{
    /// <summary>
    /// The job item fragment.
    /// </summary>
    internal class JobItemFragment : MVVMFragmentBase<JobItemController>
    {
        /// <summary>
        /// Extra key under which SaveItem stores the serialized view model in the result intent;
        /// whoever reads the activity result must use the same key.
        /// </summary>
        public const string JobItemKey = "JobItemKey";

        public Spinner Type { get; private set; }
        public LinearLayout ManualStatusLayout { get; set; }
        public Spinner ManualStatus { get; private set; }
        public LinearLayout ServiceLayout { get; set; }
        public Spinner ServiceType { get; private set; }
        public LinearLayout ChargeLayout { get; set; }
        public Spinner ChargeCode { get; private set; }
        public CheckBox UpdateLastService { get; private set; }
        public TextView ItemDetails { get; private set; }
        public QuantityControlLayout QuantityControlLayout { get; private set; }

        public EditText JobItemMemo { get; set; }

        #region Base Overrides

        /// <summary>
        /// Layout resource whose child views SetUpControls finds by id.
        /// </summary>
        public override int ViewId => Resource.Layout.fragment_job_item;

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // These handlers let the controller re-enter type processing and saving with its own
            // depot override flag; OnDestroy detaches them so the controller stops calling into a
            // destroyed fragment.
            controller.ProcessTypeIndexChange += controller_ProcessTypeIndexChange;
            controller.ReRunSave += controller_ReRunSave;
        }

        public override void OnDestroy()
        {
            controller.ProcessTypeIndexChange -= controller_ProcessTypeIndexChange;
            controller.ReRunSave -= controller_ReRunSave;
            base.OnDestroy();
        }

        #endregion Base Overrides

        #region Set Up

        protected override void SetUpControls()
        {
            ItemDetails = view.FindViewById<TextView>(Resource.Id.jobItemDetails);
            // One-way binding: the details text follows controller.ItemDetails.
            bindings.Add(this.SetBinding(() => controller.ItemDetails, () => ItemDetails.Text));

            Type = view.FindViewById<Spinner>(Resource.Id.jobItemType);
            SetUpTypeSpinner();

            // Runs ProcessTypeIndexChange without depot override on every TypeIndex change,
            // whether it comes from the spinner, from SetItemType, or from the rollback inside
            // ProcessTypeIndexChange itself.
            bindings.Add(this.SetBinding(() => controller.TypeIndex).WhenSourceChanges(() => ProcessTypeIndexChange(false)));

            ManualStatusLayout = view.FindViewById<LinearLayout>(Resource.Id.jobItemManualStatusLayout);

            ManualStatus = view.FindViewById<Spinner>(Resource.Id.ddJobItemManualStatus);
            SetUpManualStatusSpinner();
            bindings.Add(this.SetBinding(() => controller.ManualStatusIndex).WhenSourceChanges(() => ManualStatus.SetSelection(controller.ManualStatusIndex)));

            // The manual status row shows only when the user option does not block completion and
            // the controller enables manual status; LockControlsForDirectAllocation may hide it
            // again afterwards.
            var showManualStatus = !controller.GetUserOptionCannotComplete() && controller.EnableManualStatus();
            ManualStatusLayout.Visibility =  showManualStatus ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            ChargeLayout = view.FindViewById<LinearLayout>(Resource.Id.jobItemChargeLayout);
            ChargeLayout.Visibility = controller.ShowChargeCode() ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            ChargeCode = view.FindViewById<Spinner>(Resource.Id.ddJobItemChargeCode);
            SetUpChargeCodeSpinner();
            bindings.Add(this.SetBinding(() => controller.ChargeCodesIndex).WhenSourceChanges(() => ChargeCode.SetSelection(controller.ChargeCodesIndex)));

            ServiceLayout = view.FindViewById<LinearLayout>(Resource.Id.jobItemServiceLayout);
            // Service row visibility tracks controller.ShowServiceDetails through the
            // bool-to-visibility converter.
            bindings.Add(this.SetBinding(() => controller.ShowServiceDetails, () => ServiceLayout.Visibility).ConvertSourceToTarget(ValueConverters.BoolToVisibility));

            SetUpServiceTypeSpinner();
            
            UpdateLastService = view.FindViewById<CheckBox>(Resource.Id.jobItemUpdateLastService);
            bindings.Add(this.SetBinding(() => controller.UpdateLastService, () => UpdateLastService.Checked, BindingMode.TwoWay));

            QuantityControlLayout = view.FindViewById<QuantityControlLayout>(Resource.Id.quantityControlLayout);
            // The control starts at the controller's quantity as a decimal; the binding below then
            // copies the control's quantity back into controller.Quantity, using 0 when the source
            // fails or is null.
            QuantityControlLayout.SetUpControls(null, Convert.ToDecimal(controller.Quantity), controller.Unique);
            bindings.Add(this.SetBinding(() => QuantityControlLayout.Quantity, () => controller.Quantity, fallbackValue: 0, targetNullValue: 0));

            JobItemMemo = view.FindViewById<EditText>(Resource.Id.etJobItemMemo);
            bindings.Add(this.SetBinding(() => controller.JobItemMemo, () => JobItemMemo.Text, BindingMode.TwoWay));

            // Save button path: SaveItem with no depot override.
            view.FindViewById<Button>(Resource.Id.jobItemFragmentBtnSave).Click += JobItemFragmentBtnSave_Click;

            // These run after every spinner has its adapter and after the TypeIndex binding
            // exists, so the TypeIndex they set also goes through ProcessTypeIndexChange.
            SetItemType();
            SetItemServiceCode();

            // Runs last so its disabling and hiding win over the visibility and enabled states set
            // above.
            LockControlsForDirectAllocation();
        }

        /// <summary>
        /// Locks the controls for direct allocation.
        /// </summary>
        private void LockControlsForDirectAllocation()
        {
            //If this is part of a direct Allocation then
            //Main input lock is the Quantity, everything else
            //is then set, and you can't change it.
            //The ability to update serviceable is then needed to be turned off
            //to avoid edge cased with multiple Specific Rules for the same item
            //coming in with no lock to the quantity.
            //For example multiple Service rules that have 
            //hire items that intersect the Job Header reservation would bring back different quantities.
            //This would then cause and error
            if (controller.GetJobItemType() == WorksOrderItem.TypeEnum.DirectAllocation)
            {
                ManualStatusLayout.Visibility = Android.Views.ViewStates.Gone;
                QuantityControlLayout.Enabled = false;
                Type.Enabled = false;
                // The update serviceable row has no property of its own, so it is looked up by id
                // here.
                view.FindViewById<LinearLayout>(Resource.Id.updateServiceableLayout).Visibility = Android.Views.ViewStates.Gone;
            }
        }

        /// <summary>
        /// Fills the type spinner from controller.JobItemTypes. When the item already has a
        /// non-default type, the entry with DatabaseId 0 is removed from the controller's list
        /// itself, so TypeIndex and every later IndexOf refer to the shortened list.
        /// SingleOrDefault throws if more than one entry has id 0.
        /// </summary>
        private void SetUpTypeSpinner()
        {
            Type = view.FindViewById<Spinner>(Resource.Id.jobItemType);

            if (controller.GetJobItemType() != default(WorksOrderItem.TypeEnum))
            {
                var itemToRemove = controller.JobItemTypes.SingleOrDefault(a => a.DatabaseId == 0);
                controller.JobItemTypes.Remove(itemToRemove);
            }
            var stringsToUse = controller.JobItemTypes.Select(a => Resources.GetString(a.DisplayStringId)).ToArray();

            var adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, stringsToUse);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Type.Adapter = adapter;
            // Writing the position into TypeIndex is what triggers the binding and
            // ProcessTypeIndexChange.
            Type.ItemSelected += (sender, e) => { controller.TypeIndex = e.Position; };
        }

        /// <summary>
        /// Charge codes are shown by Description. Selection writes ChargeCodesIndex, and the
        /// binding in SetUpControls pushes controller changes back to the spinner.
        /// </summary>
        private void SetUpChargeCodeSpinner()
        {
            ChargeCode = view.FindViewById<Spinner>(Resource.Id.ddJobItemChargeCode);

            var stringsToUse = controller.ChargeCodes.Select(a => a.Description).ToArray();

            var adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, stringsToUse);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            ChargeCode.Adapter = adapter;
            ChargeCode.ItemSelected += (sender, e) => { controller.ChargeCodesIndex = e.Position; };
        }

        private void SetUpManualStatusSpinner()
        {
            ManualStatus = view.FindViewById<Spinner>(Resource.Id.ddJobItemManualStatus);

            var stringsToUse = controller.ManualStatuses.Select(a => Resources.GetString(a.DisplayStringId)).ToArray();

            var adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, stringsToUse);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            ManualStatus.Adapter = adapter;
            ManualStatus.ItemSelected += (sender, e) => { controller.ManualStatusIndex = e.Position; };
        }

        /// <summary>
        /// Unlike the other spinners, a selection is passed to UpdateServicePicked instead of being
        /// stored as an index here.
        /// </summary>
        private void SetUpServiceTypeSpinner()
        {
            ServiceType = view.FindViewById<Spinner>(Resource.Id.ddJobItemServiceType);

            var stringsToUse = controller.ServiceTypes.Select(a => a.Description).ToArray();

            var adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, stringsToUse);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            ServiceType.Adapter = adapter;
            ServiceType.ItemSelected += (sender, e) => { controller.UpdateServicePicked(e.Position); };
        }

        /// <summary>
        /// Service headers without advanced checking default to Expendable. That branch does not
        /// call SetSelection itself: setting TypeIndex fires the binding, and with advanced
        /// checking off ProcessTypeIndexChange takes its else branch, selects the index and clears
        /// TypeOverride.
        /// </summary>
        private void SetItemType()
        {
            if (controller.JobHeaderType == WorksOrder.TypeEnum.Service && !controller.AdvancedItemAvailabilityChecking)
            {
                //Pick expendable by default
                var expendable = controller.JobItemTypes.SingleOrDefault(a => a.DatabaseId == (int)WorksOrderItem.TypeEnum.Expendable);
                controller.TypeIndex = controller.JobItemTypes.IndexOf(expendable);
            }
            else
            {
                //Otherwise set item to current type
                var itemToUse = controller.JobItemTypes.SingleOrDefault(a => a.DatabaseId == (int)controller.GetJobItemType());
                controller.TypeIndex = controller.JobItemTypes.IndexOf(itemToUse);
                Type.SetSelection(controller.TypeIndex);
            }

            // The type is locked when editing a job under advanced checking once the item already
            // has a non-default type.
            Type.Enabled = !(controller.EditJob && controller.AdvancedItemAvailabilityChecking && controller.GetJobItemType() != default(WorksOrderItem.TypeEnum));
        }

        private void SetItemServiceCode()
        {
            // Only service items get a preselected service type, matched by code against
            // GetServiceType.
            if (controller.GetJobItemType() == WorksOrderItem.TypeEnum.Service)
            {
                var serviceCode = controller.ServiceTypes.SingleOrDefault(a => a.Code == controller.GetServiceType());
                controller.ServiceTypeIndex = controller.ServiceTypes.IndexOf(serviceCode);
                ServiceType.SetSelection(controller.ServiceTypeIndex);
            }
        }

        #endregion Set Up

        #region Control Event Handlers

        private void JobItemFragmentBtnSave_Click(object sender, EventArgs e)
        {
            SaveItem(false);
        }

        /// <summary>
        /// When stock has not been checked yet and advanced checking is on, any availability result
        /// other than Available ends the save silently. controller_ReRunSave calls back into this
        /// method carrying the controller's depot override flag.
        /// </summary>
        private void SaveItem(bool depotOverride)
        {
            var validation = new Dictionary<JobItemController.IsItemValidEnum, string>
            {
                {JobItemController.IsItemValidEnum.InvalidJobItemQuantity, Resources.GetString(Resource.String.operation_error_qty_zero)},
                {JobItemController.IsItemValidEnum.InvalidJobItemType, Resources.GetString(Resource.String.Validation_InvalidJobItemType) },
                {JobItemController.IsItemValidEnum.DirectAllocationMustHaveParts, Resources.GetString(Resource.String.JobItemDirectAllocationNeedsParts) },
            };

            if (!controller.IsStockChecked && controller.AdvancedItemAvailabilityChecking)
            {
                var availabilityCheck = controller.AdvancedAvailabilityCheck(depotOverride, true);
                if (availabilityCheck != JobItemController.AdvancedAvailabilityCheckEnum.Available)
                    return;
            }

            // Validation runs only after the availability step passes; a failure shows the mapped
            // message and keeps the activity open.
            var valid = controller.IsJobItemValid();

            if (valid != JobItemController.IsItemValidEnum.Success)
            {
                var title = Resources.GetString(Resource.String.error_cannotsave_general);
                // Every non-Success result from IsJobItemValid needs an entry in the validation map,
                // or this lookup throws KeyNotFoundException.
                ShowWarning(Activity, title, validation[valid]);
                return;
            }

            var viewModelString = controller.GetViewModelString();

            // On success the activity finishes with Result.Ok, so the caller gets the view model
            // string in its result under JobItemKey.
            var returnIntent = new Intent();
            returnIntent.PutExtra(JobItemKey, viewModelString);
            Activity.SetResult(Android.App.Result.Ok, returnIntent);
            Activity.Finish();
        }

        #endregion Control Event Handlers

        #region Controller Event Handlers

        /// <summary>
        /// Example with advanced checking on and TypeOverride false, LastTypeIndex 1, user picks 2.
        /// If Available, the spinner shows 2 and LastTypeIndex becomes 2. If NotAvailable,
        /// TypeOverride is set and TypeIndex goes back to 1. That change fires the binding again;
        /// the second pass sees TypeOverride, takes the else branch, selects 1 and clears the flag.
        /// Any other result leaves TypeIndex at 2 and LastTypeIndex at 1.
        /// </summary>
        private void ProcessTypeIndexChange(bool depotOverride)
        {
            if (controller.AdvancedItemAvailabilityChecking && !controller.TypeOverride && controller.TypeIndex != controller.LastTypeIndex)
            {
                var availabilityCheck = controller.AdvancedAvailabilityCheck(depotOverride, false);
                if (availabilityCheck == JobItemController.AdvancedAvailabilityCheckEnum.Available)
                {
                    Type.SetSelection(controller.TypeIndex);
                    controller.LastTypeIndex = controller.TypeIndex;
                }
                else if (availabilityCheck == JobItemController.AdvancedAvailabilityCheckEnum.NotAvailable)
                {
                    controller.TypeOverride = true;
                    controller.TypeIndex = controller.LastTypeIndex;
                }
            }
            else
            {
                Type.SetSelection(controller.TypeIndex);
                controller.TypeOverride = false;
            }
        }

        /// <summary>
        /// Controller-raised rerun of type processing, carrying the depot override flag into the
        /// availability check.
        /// </summary>
        private void controller_ProcessTypeIndexChange(object sender, JobItemController.ProcessTypeIndexChangeEventArgs e)
        {
            ProcessTypeIndexChange(e.DepotOverride);
        }
        #endregion Controller Event Handlers

        /// <summary>
        /// Controller-raised rerun of the whole save, again passing the depot override flag on to
        /// the availability check.
        /// </summary>
        private void controller_ReRunSave(object sender, JobItemController.ReRunSaveEventArgs e)
        {
            SaveItem(e.DepotOverride);
        }
    }
}
