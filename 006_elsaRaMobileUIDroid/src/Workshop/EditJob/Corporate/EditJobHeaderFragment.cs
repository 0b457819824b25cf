/*
 * Drives the corporate edit-job header screen by binding its views to an EditJobController. The
 * screen has status and type spinners, customer, job manager and contract lookups, a short
 * description, an estimated completion date, and save and start buttons. SetUpControls finds each
 * view, then wires two-way bindings, change callbacks or click handlers to controller members. It
 * then enables, disables or hides controls according to the job's current status. Changing a code
 * field makes the controller reset the matching name or details. Both buttons validate through the
 * controller first, and a failed check shows a warning instead of saving.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Workshop.EditJob.Corporate;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobCreation;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Bindings;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate;

namespace elsaRa.Mobile.UI.Droid.Workshop.EditJob.Corporate
{
    class EditJobHeaderFragment : MVVMFragmentBase<EditJobController>
    {
        public override int ViewId => Resource.Layout.EditJobCorporateHeaderFragment;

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

        protected override void SetUpControls()
        {
            SetUpStatusSpinner();
            // Type must be assigned before SetUpTypeSpinner runs, because that method sets the
            // adapter and selection handler on this field.
            Type = view.FindViewById<Spinner>(Resource.Id.spnType);
            SetUpTypeSpinner();

            // Two callbacks follow TypeIndex: one moves the spinner to the controller's index, and
            // the other lets the controller clear contract details. The spinner's ItemSelected
            // handler writes TypeIndex back, so selection flows both ways.
            bindings.Add(this.SetBinding(() => controller.TypeIndex).WhenSourceChanges(() => Type.SetSelection(controller.TypeIndex)));
            bindings.Add(this.SetBinding(() => controller.TypeIndex).WhenSourceChanges(controller.ResetContractDetailsWhenJobIsNotBreakdown));

            CustomerCode = view.FindViewById<TextView>(Resource.Id.txtCustomerCode);
            // Editing the code text updates AccountCode through the two-way binding, and the next
            // binding then runs ResetAccountName on that change.
            bindings.Add(this.SetBinding(() => controller.AccountCode, () => CustomerCode.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.AccountCode).WhenSourceChanges(controller.ResetAccountName));
            CustomerName = view.FindViewById<TextView>(Resource.Id.txtCustomerName);
            bindings.Add(this.SetBinding(() => controller.AccountName, () => CustomerName.Text));

            AccountSearch = view.FindViewById<ImageButton>(Resource.Id.btnAccountSearch);
            AccountSearch.Click += (sender, args) => controller.SearchForAccount();

            JobManagerCode = view.FindViewById<TextView>(Resource.Id.txtJobManager);
            bindings.Add(this.SetBinding(() => controller.JobManagerCode, () => JobManagerCode.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.JobManagerCode).WhenSourceChanges(controller.ResetJobManagerName));
            JobManagerName = view.FindViewById<TextView>(Resource.Id.txtJobManagerName);
            bindings.Add(this.SetBinding(() => controller.JobManagerName, () => JobManagerName.Text));
            JobManagerSearch = view.FindViewById<ImageButton>(Resource.Id.btnJobManagerSearch);
            JobManagerSearch.Click += (sender, args) => controller.SearchForJobManager();

            LayContractSearch = view.FindViewById<LinearLayout>(Resource.Id.layContractSearch);

            // Contract search visibility is recomputed on every TypeIndex change, so switching job
            // type shows or hides the contract row.
            bindings.Add(this.SetBinding(() => controller.TypeIndex).WhenSourceChanges(ToggleContractSearchVisibility));
            ContractNumber = view.FindViewById<TextView>(Resource.Id.txtContractNumber);
            bindings.Add(this.SetBinding(() => controller.ContractNumber, () => ContractNumber.Text, BindingMode.TwoWay));
            bindings.Add(this.SetBinding(() => controller.ContractNumber).WhenSourceChanges(controller.ResetContractDetails));
            ContractDetails = view.FindViewById<TextView>(Resource.Id.txtContractDetails);
            bindings.Add(this.SetBinding(() => controller.ContractDetails, () => ContractDetails.Text));

            ContractSearch = view.FindViewById<ImageButton>(Resource.Id.btnContractSearch);
            ContractSearch.Click += (sender, args) => controller.SearchForContract();

            ShortDesc = view.FindViewById<EditText>(Resource.Id.txtJobHeaderShortDesc);
            bindings.Add(this.SetBinding(() => controller.ShortDesc, () => ShortDesc.Text, BindingMode.TwoWay));
            // Every ShortDesc change, including text typed into the EditText through the two-way
            // binding, is passed to UpdateShortDescLocalDB.
            bindings.Add(this.SetBinding(() => controller.ShortDesc).WhenSourceChanges(controller.UpdateShortDescLocalDB));

            CompletionDate = view.FindViewById<TextView>(Resource.Id.txtJobHeaderCompletionDate);
            // The helper gets delegates that read and write EstimatedCompletionDate, plus the
            // FragmentManager. The binding below refreshes its text whenever the controller's date
            // changes.
            var dateHelper = new TextViewDateBindingHelper(CompletionDate, () => controller.EstimatedCompletionDate, time => controller.EstimatedCompletionDate = time, FragmentManager);
            bindings.Add(this.SetBinding(() => controller.EstimatedCompletionDate).WhenSourceChanges(dateHelper.UpdateText));

            SaveButton = view.FindViewById<Button>(Resource.Id.btnJobHeaderSave);
            SaveButton.Click += (sender, args) => SaveAndClose();

            StartButton = view.FindViewById<Button>(Resource.Id.btnJobHeaderStart);
            StartButton.Click += (sender, args) => SaveAndStartJob();

            // LockJobHeaderDetails reruns on each change of the lock flag. The check below also
            // disables the account controls for a Complete or Invoiced job that already has an
            // account code.
            bindings.Add(this.SetBinding(() => controller.LockJobHeaderAccountControls).WhenSourceChanges(LockJobHeaderDetails));
            if (!string.IsNullOrEmpty(controller.AccountCode) && (controller.GetJobHeaderStatus() == WorksOrder.StatusEnum.Complete || controller.GetJobHeaderStatus() == WorksOrder.StatusEnum.Invoiced))
            {
                AccountSearch.Enabled = false;
                CustomerCode.Enabled = AccountSearch.Enabled;
            }

            // The type spinner starts disabled, and only LockJobHeaderDetails turns it back on,
            // when the lock flag is false.
            Type.Enabled = false;

            // Status stays editable when the job status is 0. It also stays editable when
            // ShowExtraWSJStatuses is on and the status is at or below Pick. For example, with the
            // flag on, Pick stays enabled while any later status disables it; with the flag off,
            // any nonzero status disables it.
            if (controller.GetJobHeaderStatus() != 0)
            {
                if (!(controller.ShowExtraWSJStatuses) || (controller.ShowExtraWSJStatuses && controller.GetJobHeaderStatus() > elsaRa.Mobile.CommonData.Models.WorksOrder.StatusEnum.Pick))
                {
                    Status.Enabled = false;
                }
            }

            // Complete and Invoiced jobs become read-only: the job manager, date and description
            // are disabled, and both buttons are removed from the layout.
            if (controller.GetJobHeaderStatus() == WorksOrder.StatusEnum.Complete || controller.GetJobHeaderStatus() == WorksOrder.StatusEnum.Invoiced)
            {
                JobManagerCode.Enabled = false;
                JobManagerName.Enabled = false;
                JobManagerSearch.Enabled = false;
                CompletionDate.Enabled = false;
                ShortDesc.Enabled = false;

                StartButton.Visibility = ViewStates.Gone;
                SaveButton.Visibility = ViewStates.Gone;
            }
            else
            {
                // Only editable jobs react to status changes, by updating the start button and
                // passing the new status to UpdateItemManualStatus.
                bindings.Add(this.SetBinding(() => controller.StatusIndex).WhenSourceChanges(ToggleBtnStartVisibility));
                bindings.Add(this.SetBinding(() => controller.StatusIndex).WhenSourceChanges(controller.UpdateItemManualStatus));
            }
        }

        /// <summary>
        /// Account search, customer code and type follow the inverse of the lock flag. A Breakdown
        /// job with an empty CreatedItemsList is the exception: it keeps the account fields enabled
        /// even when locked.
        /// </summary>
        protected void LockJobHeaderDetails()
        {
            AccountSearch.Enabled = !controller.LockJobHeaderAccountControls;
            CustomerCode.Enabled = AccountSearch.Enabled;
            Type.Enabled = !controller.LockJobHeaderAccountControls;
            if ((controller.GetJobType() == WorksOrder.TypeEnum.Breakdown) && (!controller.CreatedItemsList.Any()))
            {
                AccountSearch.Enabled = true;
                CustomerCode.Enabled = AccountSearch.Enabled;
            }
        }

        protected void ToggleBtnStartVisibility()
        {
            // With DoNotShowEstimate false, Start is visible for any StatusIndex but 0 and
            // Invisible at 0, so it keeps its space. With DoNotShowEstimate true, it is always
            // visible.
            StartButton.Visibility = !controller.DoNotShowEstimate
                ? controller.StatusIndex != 0 ? ViewStates.Visible : ViewStates.Invisible
                : ViewStates.Visible;
        }

        /// <summary>
        /// When IsWSJCostLinking is set, the contract row is always shown. Otherwise it appears
        /// only for TypeIndex 3, the fourth entry of JobTypes, and is Gone for every other index.
        /// </summary>
        protected void ToggleContractSearchVisibility()
        {
            if (controller.IsWSJCostLinking)
            {
                LayContractSearch.Visibility = ViewStates.Visible;
                return;
            }
            LayContractSearch.Visibility = controller.TypeIndex == 3 ? ViewStates.Visible : ViewStates.Gone;
        }

        protected void SetUpTypeSpinner()
        {
            // Labels come from each type's DisplayStringId in JobTypes order, so a spinner
            // position is the same index the controller keeps in TypeIndex.
            var ary = controller.JobTypes.Select(a => Resources.GetString(a.DisplayStringId)).ToArray();
            var adapt = new ArrayAdapter<string>(Activity, global::Android.Resource.Layout.SimpleSpinnerItem, ary);
            adapt.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Type.Adapter = adapt;
            // The user's pick writes the position straight to the controller, which then fires the
            // TypeIndex bindings set up in SetUpControls.
            Type.ItemSelected += (sender, e) => controller.TypeIndex = e.Position;
        }

        protected void SetUpStatusSpinner()
        {
            // Status is found here rather than in SetUpControls, and its two-way selection sync is
            // also set up here.
            Status = view.FindViewById<Spinner>(Resource.Id.spnStatus);
            // Entries follow the Statuses order, so a spinner position is the value stored in
            // StatusIndex.
            var ary = controller.Statuses.Select(a => Resources.GetString(a.DisplayStringId)).ToArray();
            var adapt = new ArrayAdapter<string>(Activity, global::Android.Resource.Layout.SimpleSpinnerItem, ary);
            adapt.SetDropDownViewResource(global::Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Status.Adapter = adapt;
            Status.ItemSelected += (sender, e) => controller.StatusIndex = e.Position;
            bindings.Add(this.SetBinding(() => controller.StatusIndex).WhenSourceChanges(() => Status.SetSelection(controller.StatusIndex)));
        }

        protected void SaveAndClose()
        {
            // ValidateJob returns true when the header is invalid. The early return leaves the
            // screen open with the warning shown.
            if (ValidateJob()) return;
            // SaveAndClose passes false as the second argument, where SaveAndStartJob passes true;
            // either way the activity closes after saving.
            controller.Save(TransactionType.WorksOrderReception, false);
            Activity.Finish();
        }

        protected void SaveAndStartJob()
        {
            if (ValidateJob()) return;
            controller.Save(TransactionType.WorksOrderReception, true);
            // The wizard gets the controller's tempJobNo and a CorpCreateWSJKey flag. This
            // activity is finished straight after the launch.
            var intent = new Intent(Activity, typeof(CorporateJobCreationJobWizardActivity));
            intent.PutExtra("JobNo", controller.tempJobNo);
            intent.PutExtra("CorpCreateWSJKey", true);
            StartActivityForResult(intent, 1);
            Activity.Finish();
        }

        /// <summary>
        /// Returns true when validation fails. Only the six listed results have messages, so any
        /// other non-Success value would make the dictionary lookup throw KeyNotFoundException.
        /// </summary>
        private bool ValidateJob()
        {
            var errorMessageDict = new System.Collections.Generic.Dictionary<JobCreationController.IsHeaderValidEnum, string>
            {
                {JobCreationController.IsHeaderValidEnum.InvalidJobHeaderType,
                        Resources.GetString(Resource.String.AlertMessageSelectJobType)},
                { JobCreationController.IsHeaderValidEnum.NoJobItemsOnWsj,
                        Resources.GetString(Resource.String.Validation_NoJobItems)},
                {JobCreationController.IsHeaderValidEnum.InvalidJobItemQuantity,
                        Resources.GetString(Resource.String.Validation_InvalidJobItemQuantity)},
                {JobCreationController.IsHeaderValidEnum.InvalidJobItemType,
                        Resources.GetString(Resource.String.Validation_InvalidJobItemType)},
                {JobCreationController.IsHeaderValidEnum.InvalidContractNumber,
                        Resources.GetString(Resource.String.Validation_NoContractNumber)},
                {JobCreationController.IsHeaderValidEnum.InvalidCompletionDate,
                        Resources.GetString(Resource.String.AlertMessageEnterEstimatedCompletionDate)}
            };

            var validHeaderValue = controller.IsJobHeaderValid();

            if (validHeaderValue != JobCreationController.IsHeaderValidEnum.Success)
            {
                // The dialog title is the shared warning title, and the body is the message mapped
                // to the returned validation code.
                var msg = Resources.GetString(Resource.String.TxtWarningMsgTitle);
                DialogHelper.ShowWarning(Activity, msg, errorMessageDict[validHeaderValue]);
                return true;
            }
            return false;
        }
    }
}
