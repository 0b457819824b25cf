/*
 * Lets the user edit the header of a corporate job being created, by tying its on-screen controls
 * to a JobCreationController. SetUpControls finds each view and adds MVVM Light bindings to the
 * base class's bindings list: code fields bind both ways, name and detail fields only show
 * controller values, and WhenSourceChanges callbacks reset dependent values or switch visibility
 * and enabled state. The two spinners write the chosen position back into the controller's
 * TypeIndex and StatusIndex. The Save and Start buttons run ValidateJob, then save through the
 * controller and finish the activity, and Start also opens the job wizard. The controller's
 * TypesUpdated event rebuilds the type spinner until OnDestroy unsubscribes it.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.JobCreation;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Content;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobCreation;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Bindings;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate
{
    internal class JobCreationHeaderFragment : MVVMFragmentBase<JobCreationController>
    {
        public override int ViewId => Resource.Layout.JobCreationHeaderFragment;
        public Spinner Status { get; protected set; }
        public Spinner Type { get; protected set; }
        public ImageButton AccountSearch { get; protected set; }
        public TextView CustomerCode { get; protected set; }
        public TextView CustomerName { get; protected set; }
        public TextView CompletionDate { get; protected set; }
        public Button SaveButton { get; protected set; }
        public Button StartButton { get; protected set; }
        public ImageButton JobManagerSearch { get; protected set; }
        public TextView JobManagerCode { get; protected set; }
        public TextView JobManagerName { get; protected set; }
        public LinearLayout LayContractSearch { get; set; }
        public ImageButton ContractSearch { get; protected set; }
        public TextView ContractNumber { get; protected set; }
        public TextView ContractDetails { get; protected set; }
        public EditText ShortDesc { get; protected set; }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the handler added in SetUpControls; without this the controller would keep
            // calling into a destroyed fragment whenever its job types change.
            if (controller != null) controller.TypesUpdated -= Controller_TypesUpdated;
        }

        protected void Controller_TypesUpdated(object sender, EventArgs e)
        {
            // Rebuilds the type spinner's adapter from the controller's current JobTypes list, so
            // the shown choices follow the controller.
            SetUpTypeSpinner();
        }

        protected override void SetUpControls()
        {
            // Runs first and finds the Status view itself, unlike the other controls, which are
            // looked up below.
            SetUpStatusSpinner();

            controller.TypesUpdated += Controller_TypesUpdated;

            // Type must be assigned before SetUpTypeSpinner runs, because that method sets
            // Type.Adapter and hooks Type.ItemSelected.
            Type = view.FindViewById<Spinner>(Resource.Id.spinType);

            SetUpTypeSpinner();
            bindings.Add(this.SetBinding(() => controller.TypeIndex).WhenSourceChanges(() => Type.SetSelection(controller.TypeIndex)));
            // A second callback on the same TypeIndex source: besides moving the spinner, each
            // type change asks the controller to reset contract details for job types that are not
            // breakdowns.
            bindings.Add(this.SetBinding(() => controller.TypeIndex).WhenSourceChanges(controller.ResetContractDetailsWhenJobIsNotBreakdown));

            CustomerCode = view.FindViewById<TextView>(Resource.Id.txtCustomerCode);
            // Two-way, so typing a code updates controller.AccountCode and a code set by the
            // account search appears in the field.
            bindings.Add(this.SetBinding(() => controller.AccountCode, () => CustomerCode.Text, BindingMode.TwoWay));

            // Every change of AccountCode, typed or set by search, calls ResetAccountName on the
            // controller.
            bindings.Add(this.SetBinding(() => controller.AccountCode)
                .WhenSourceChanges(controller.ResetAccountName));

            CustomerName = view.FindViewById<TextView>(Resource.Id.txtCustomerName);
            bindings.Add(this.SetBinding(() => controller.AccountName, () => CustomerName.Text));

            AccountSearch = view.FindViewById<ImageButton>(Resource.Id.btnAccountSearch);
            AccountSearch.Click += (sender, args) => controller.SearchForAccount();

            JobManagerCode = view.FindViewById<TextView>(Resource.Id.txtJobManagerCode);
            bindings.Add(this.SetBinding(() => controller.JobManagerCode, () => JobManagerCode.Text, BindingMode.TwoWay));

            // Same pattern as the account code: each JobManagerCode change calls
            // ResetJobManagerName.
            bindings.Add(this.SetBinding(() => controller.JobManagerCode)
                .WhenSourceChanges(controller.ResetJobManagerName));

            JobManagerName = view.FindViewById<TextView>(Resource.Id.txtJobManagerName);
            bindings.Add(this.SetBinding(() => controller.JobManagerName, () => JobManagerName.Text));

            JobManagerSearch = view.FindViewById<ImageButton>(Resource.Id.btnJobManagerSearch);
            JobManagerSearch.Click += (sender, args) => controller.SearchForJobManager();

            LayContractSearch = view.FindViewById<LinearLayout>(Resource.Id.layContractSearch);
            // Contract search visibility depends on the job type, so it is re-evaluated on every
            // TypeIndex change.
            bindings.Add(this.SetBinding(() => controller.TypeIndex).WhenSourceChanges(ToggleContractSearchVisibility));

            ContractNumber = view.FindViewById<TextView>(Resource.Id.txtContractNumber);
            bindings.Add(this.SetBinding(() => controller.ContractNumber, () => ContractNumber.Text, BindingMode.TwoWay));

            // Each ContractNumber change calls ResetContractDetails on the controller.
            bindings.Add(this.SetBinding(() => controller.ContractNumber)
                .WhenSourceChanges(controller.ResetContractDetails));

            ContractDetails = view.FindViewById<TextView>(Resource.Id.txtContractDetails);
            bindings.Add(this.SetBinding(() => controller.ContractDetails, () => ContractDetails.Text));

            ContractSearch = view.FindViewById<ImageButton>(Resource.Id.btnContractSearch);
            ContractSearch.Click += (sender, args) => controller.SearchForContract();

            ShortDesc = view.FindViewById<EditText>(Resource.Id.txtShortDescription);
            bindings.Add(this.SetBinding(() => controller.ShortDesc, () => ShortDesc.Text, BindingMode.TwoWay));

            CompletionDate = view.FindViewById<TextView>(Resource.Id.txtCompletionDate);
            // The helper gets a getter and a setter for EstimatedCompletionDate and the
            // FragmentManager, and the binding below calls its UpdateText whenever the
            // controller's date changes.
            var dateBinder = new TextViewDateBindingHelper(
                        CompletionDate,
                        () => controller.EstimatedCompletionDate,
                        time => controller.EstimatedCompletionDate = time, 
                        FragmentManager);
            bindings.Add(this.SetBinding(() => controller.EstimatedCompletionDate).WhenSourceChanges(dateBinder.UpdateText));

            SaveButton = view.FindViewById<Button>(Resource.Id.btnSave);
            SaveButton.Click += (sender, args) => SaveAndClose();

            StartButton = view.FindViewById<Button>(Resource.Id.btnStart);
            // Start button visibility depends on the status, so it is recomputed on every
            // StatusIndex change.
            bindings.Add(this.SetBinding(() => controller.StatusIndex).WhenSourceChanges(ToggleBtnStartVisibility));
            StartButton.Click += (sender, args) => SaveAndStartJob();

            bindings.Add(this.SetBinding(() => controller.LockJobHeaderAccountControls)
                   .WhenSourceChanges(() => LockJobHeaderDetails()));

            // Each StatusIndex change also calls UpdateItemManualStatus on the controller.
            bindings.Add(this.SetBinding(() => controller.StatusIndex)
                .WhenSourceChanges(() => controller.UpdateItemManualStatus()));

            // Runs once, after the bindings: any job type other than Normal leaves the type
            // spinner disabled from the start.
            if (controller.GetJobType() != WorksOrder.TypeEnum.Normal)
            {
                Type.Enabled = false;
            }

            // A job that opens with an account code already set keeps the account search button
            // and the code field disabled.
            if (!string.IsNullOrEmpty(controller.AccountCode))
            {
                AccountSearch.Enabled = false;
                CustomerCode.Enabled = AccountSearch.Enabled;
            }
        }

        protected void LockJobHeaderDetails()
        {
            // The lock flag disables the account search button, the customer code field and the
            // type spinner together.
            AccountSearch.Enabled = !controller.LockJobHeaderAccountControls;
            CustomerCode.Enabled = AccountSearch.Enabled;
            Type.Enabled = !controller.LockJobHeaderAccountControls;
            // For a warehouse stock move with no created items yet, the account controls are
            // enabled again even when locked; the type spinner stays as the flag set it.
            if (controller.GetJobType() == WorksOrder.TypeEnum.WarehouseMoveStock
                && !controller.CreatedItemsList.Any())
            {
                AccountSearch.Enabled = true;
                CustomerCode.Enabled = AccountSearch.Enabled;
            }
        }

        protected void ToggleBtnStartVisibility()
        {
            // The button is Invisible only when DoNotShowEstimate is false and StatusIndex is 0;
            // for example DoNotShowEstimate true with StatusIndex 0 gives Visible. Invisible keeps
            // the button's layout space, unlike Gone.
            StartButton.Visibility = !controller.DoNotShowEstimate
                ? controller.StatusIndex == 0
                    ? ViewStates.Invisible
                    : ViewStates.Visible
                : ViewStates.Visible;
        }

        protected void ToggleContractSearchVisibility()
        {
            // When the controller is linking costs, the contract search is shown whatever the job
            // type, and the type check below is skipped.
            if (controller.IsWSJCostLinking)
            {
                LayContractSearch.Visibility = ViewStates.Visible;
                return;
            }

            // Otherwise only a Breakdown job shows it; other types use Gone, so the layout takes
            // no space.
            LayContractSearch.Visibility = controller.GetJobType() == WorksOrder.TypeEnum.Breakdown
                ? ViewStates.Visible
                : ViewStates.Gone;
        }

        protected void SetUpTypeSpinner()
        {
            // Display text comes from each job type's DisplayStringId resource, so spinner
            // positions match the order of controller.JobTypes and the position is used directly
            // as TypeIndex.
            var adapter = new ArrayAdapter<string>(
                Activity,
                Android.Resource.Layout.SimpleSpinnerItem,
                controller.JobTypes.Select(a => Resources.GetString(a.DisplayStringId)).ToArray());

            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Type.Adapter = adapter;

            // The spinner position is written straight into controller.TypeIndex, which drives the
            // TypeIndex bindings set up in SetUpControls.
            Type.ItemSelected += (sender, e) => { controller.TypeIndex = e.Position; };
        }

        protected void SetUpStatusSpinner()
        {
            Status = view.FindViewById<Spinner>(Resource.Id.spinStatus);

            // Builds the status list the same way as the type spinner, from each status's
            // DisplayStringId, so the selected position is the index into controller.Statuses.
            var adapter = new ArrayAdapter<string>(
                Activity,
                Android.Resource.Layout.SimpleSpinnerItem,
                controller.Statuses.Select(a => Resources.GetString(a.DisplayStringId)).ToArray());

            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Status.Adapter = adapter;

            Status.ItemSelected += (sender, e) => { controller.StatusIndex = e.Position; };

            // Keeps the spinner's selection in line with StatusIndex when the controller changes
            // it.
            bindings.Add(this.SetBinding(() => controller.StatusIndex).WhenSourceChanges(() => Status.SetSelection(controller.StatusIndex)));
        }

        protected void SaveAndClose()
        {
            // ValidateJob returns true for an invalid header, after it has shown the warning, so
            // nothing is saved.
            if (ValidateJob())
            {
                return;
            }

            // When the system option is set, the controller looks up address lines before saving.
            if (controller.session.SystemOptions.DefaultToCollectionAddress)
            {
                controller.SearchForAddressLines();
            }

            // The false argument is the only difference from SaveAndStartJob's save call.
            controller.Save(CommonData.Enums.TransactionType.JobSaveCorporate, false);
            Activity.Finish();
        }

        protected void SaveAndStartJob()
        {
            if (ValidateJob())
            {
                return;
            }

            if (controller.session.SystemOptions.DefaultToCollectionAddress)
            {
                controller.SearchForAddressLines();
            }

            controller.Save(CommonData.Enums.TransactionType.JobSaveCorporate, true);
            Activity.Finish();
            Activity.Finish();
            Intent intent = new Intent(Activity, typeof(CorporateJobCreationJobWizardActivity));
            // The wizard receives the controller's tempJobNo, read after Save has run, and a flag
            // under the CorpCreateWSJKey extra.
            intent.PutExtra("JobNo", controller.tempJobNo);
            intent.PutExtra("CorpCreateWSJKey", true);
            // The JobWizard request code identifies this launch when a result comes back.
            StartActivityForResult(intent, (int)IntentRequestCodes.JobWizard);
        }

        /// <summary>
        /// Returns true when the header is invalid and a warning was shown, so callers stop on
        /// true. Each result that is not Success must have an entry in the dictionary, or the lookup
        /// below throws KeyNotFoundException.
        /// </summary>
        private bool ValidateJob()
        {
            // Built on each call so the messages come from the current resources; it maps each
            // failure result from the controller to its warning text.
            var errors = new System.Collections.Generic.Dictionary<JobCreationController.IsHeaderValidEnum, string>
            {
                { JobCreationController.IsHeaderValidEnum.NoJobItemsOnWsj, Resources.GetString(Resource.String.Validation_NoJobItems) },
                { JobCreationController.IsHeaderValidEnum.InvalidJobItemType, Resources.GetString(Resource.String.Validation_InvalidJobItemType) },
                { JobCreationController.IsHeaderValidEnum.InvalidJobHeaderType, Resources.GetString(Resource.String.Validation_NoType) },
                { JobCreationController.IsHeaderValidEnum.InvalidJobItemQuantity, Resources.GetString(Resource.String.Validation_InvalidJobItemQuantity) },
                { JobCreationController.IsHeaderValidEnum.InvalidCompletionDate, Resources.GetString(Resource.String.AlertMessageEnterEstimatedCompletionDate) },
                { JobCreationController.IsHeaderValidEnum.InvalidContractNumber, Resources.GetString(Resource.String.Validation_NoContractNumber) }
            };

            // The controller returns a single result, so at most one warning is shown per attempt.
            var valid = controller.IsJobHeaderValid();

            if (valid != JobCreationController.IsHeaderValidEnum.Success)
            {
                var title = Resources.GetString(Resource.String.Alert_ValidationErrorTitle);

                DialogHelper.ShowWarning(Activity, title, errors[valid]);
                return true;
            }
            return false;
        }
    }
}
