/*
 * Hosts job editing in three tabs (header, items, documents) built from tags by GetFragment, and a
 * job search screen that opens it. OnCreate reads the job number from the intent and loads it into
 * the controller. The controller receives three search triggers; each starts a search activity
 * with its own request code, and OnActivityResult passes the chosen account, job manager or
 * contract back. Pause, resume, cancel and confirmed abandon go to the controller cast to the job
 * creation controller type. JobSearchActivity opens the editor for items without a rejection code
 * and shows a warning for the rest.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Search.AdvancedSearch;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate;
using elsaRa.Mobile.AppBusinessServices.Workshop.EditJob.Corporate;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.Core.Helpers;
using Fragment = Android.App.Fragment;
using static elsaRa.Mobile.CommonData.Models.WorksOrderItem;
using AJobCreationController = elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobCreation.JobCreationController;

namespace elsaRa.Mobile.UI.Droid.Workshop.EditJob.Corporate
{
    [Activity(
        Label = "@string/EditWSJob", WindowSoftInputMode = SoftInput.AdjustPan)]
    internal class EditWSJobActivity : MVVMMultiFragmentActivityBase<EditJobController>
    {
        /// <summary>
        /// Intent extra keys; JobSearchActivity sets both, and OnCreate reads only the job number.
        /// </summary>
        public const string JobNoKey = "JobNoKey";
        public const string SelectionRejectionStatusKey = "SelectionRejectionStatusKey";

        private const string EditJobHeaderFragmentTag = "EditJobHeaderFragment";
        private const string EditJobItemsFragmentTag = "EditJobItemsFragment";
        private const string EditJobDocumentsFragmentTag = "EditJobDocumentsFragment";

        /// <summary>
        /// These request codes tell the three search results apart in OnActivityResult.
        /// </summary>
        private const int AccountSearchRequestCode = 1;
        private const int JobManagerSearchRequestCode = 2;
        private const int ContractSearchRequestCode = 3;

        /// <summary>
        /// The three trigger methods are passed as callbacks, so the controller starts a search by
        /// calling back into this activity.
        /// </summary>
        protected override EditJobController BuildNewController()
        {
            var jobHeaderTypesFactory = new JobHeaderTypesFactory();
            var jobStatusFactory = new JobStatusFactory();
            var workshopHelper = WorkshopLoadHelper.GetProductSpecificInstance(Session);
            return new EditJobController(Session, jobHeaderTypesFactory, jobStatusFactory, AccountSearchTrigger, JobManagerSearchTrigger, ContractNumberSearchTrigger, workshopHelper);
        }
        
        protected override void SetupTabs()
        {
            // TabManager builds each tab's fragment from its tag through GetFragment; tab order
            // follows the AddFragment calls.
            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(Resource.String.OrderHeader, EditJobHeaderFragmentTag);
            tabManager.AddFragment(Resource.String.Items, EditJobItemsFragmentTag);
            tabManager.AddFragment(Resource.String.Documents, EditJobDocumentsFragmentTag);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // A missing JobNoKey extra gives a null job number, which is passed on unchanged.
            var jobNo = Intent.GetStringExtra(JobNoKey);
            controller.InitialiseViewModel(jobNo);
        }
        
        protected override Fragment GetFragment(string tag)
        {
            if (tag == EditJobHeaderFragmentTag)
                return new EditJobHeaderFragment();
            if (tag == EditJobItemsFragmentTag)
                return new EditJobItemsFragment();
            if (tag == EditJobDocumentsFragmentTag)
                return new EditJobDocumentsFragment();

            // Any tag other than the three registered ones throws.
            throw new Exception("Unexpected fragment");
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Each search case acts only on Result.Ok, so a cancelled search changes nothing; an
            // Ok result with a missing extra throws ArgumentNullException. The casts require the
            // controller to also be the job creation controller type, or they throw
            // InvalidCastException.
            switch (requestCode)
            {
                case AccountSearchRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        var code = data.GetStringExtra("CodeKey") ?? throw new ArgumentNullException("Code");
                        var name = data.GetStringExtra("NameKey") ?? throw new ArgumentNullException("NameKey");
                        ((AJobCreationController)controller).UpdateAccountDetails(code, name);
                    }
                    return;
                case JobManagerSearchRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        var code = data.GetStringExtra("CodeKey") ?? throw new ArgumentNullException("Code");
                        var name = data.GetStringExtra("NameKey") ?? throw new ArgumentNullException("NameKey");
                        // The job manager reply must also carry a user name.
                        var username = data.GetStringExtra("UserNameKey") ?? throw new ArgumentNullException("UserNameKey");
                        ((AJobCreationController)controller).UpdateJobManagerDetails(code, name, username);
                    }
                    return;
                case ContractSearchRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        var contNo = data.GetStringExtra("ContNoKey") ?? throw new ArgumentNullException("ContNo");
                        var contDetails = data.GetStringExtra("DetailsKey") ?? throw new ArgumentNullException("ContDetails");
                        ((AJobCreationController)controller).UpdateContractDetails(contNo, contDetails);
                    }
                    return;
                default:
                    // Request codes other than the three searches go to the base class.
                    base.OnActivityResult(requestCode, resultCode, data);
                    return;
            }
        }
        
        /// <summary>
        /// The controller is told of the pause before the base class handles it.
        /// </summary>
        protected override void OnPause()
        {
            ((AJobCreationController)controller).OnActivityPause();
            base.OnPause();
        }

        protected override void OnResume()
        {
            ((AJobCreationController)controller).OnActivityResume();
            base.OnResume();
        }
        
        /// <summary>
        /// Cancel resets the controller's state before the base handling runs.
        /// </summary>
        protected override void HandleActivityCancel()
        {
            ((AJobCreationController)controller).Reset();
            base.HandleActivityCancel();
        }

        /// <summary>
        /// Starts the customer search with the typed text; its reply arrives in OnActivityResult
        /// under AccountSearchRequestCode.
        /// </summary>
        protected void AccountSearchTrigger(string searchText)
        {
            var intent = new Intent(this, typeof(CustomerSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, AccountSearchRequestCode );
        }

        protected void JobManagerSearchTrigger(string searchText)
        {
            Intent intent = new Intent(this, typeof(JobManagerSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, JobManagerSearchRequestCode);
        }

        protected void ContractNumberSearchTrigger(string searchText)
        {
            Intent intent = new Intent(this, typeof(ContractSearchSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, ContractSearchRequestCode);
        }

        /// <summary>
        /// The confirmation text is formatted with the header tab's title. Confirming resets the
        /// controller and finishes the activity; declining does nothing and leaves the screen open.
        /// </summary>
        private void AbandonAndClose()
        {
            var abandonMessage = Resources.GetString(Resource.String.HaveYouAbandonTheseChanges);
            abandonMessage = string.Format(abandonMessage, Resources.GetString(Resource.String.OrderHeader));

            DialogHelper.ShowAreYouSure(this, abandonMessage,
                (x, y) =>
                {
                    ((AJobCreationController)controller).Reset();
                    Finish();
                },
                (x, y) => { });
        }

        protected override void RequestCancel()
        {
            // The flag is set before the question, so it stays set even if the user declines.
            cancelRequested = true;
            AbandonAndClose();
        }
    }

    [Activity(Label = "Workshop Job Search",
        WindowSoftInputMode = SoftInput.AdjustPan)]
    class JobSearchActivity : WorkshopSearchActivity
    {
        /// <summary>
        /// Rejection reasons, numbered 0 to 3 in declaration order; the numeric code in an item's
        /// ExtraValue selects one.
        /// </summary>
        private enum SelectionRejectionEnum
        {
            Unknown,
            IncorrectJobStatus,
            NotInLoggedInDepot,
            CannotReopenFitterComplete
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            // The messages are rebuilt from resources on every click.
            Dictionary<SelectionRejectionEnum, string> rejectionMessages = new Dictionary<SelectionRejectionEnum, string>()
            {
                { SelectionRejectionEnum.Unknown , Resources.GetString(Resource.String.Cannot_Reopen)},
                { SelectionRejectionEnum.IncorrectJobStatus, Resources.GetString(Resource.String.IncorrectJobStatusError)},
                { SelectionRejectionEnum.NotInLoggedInDepot, Resources.GetString(Resource.String.NotInLoggedInDepotError)},
                { SelectionRejectionEnum.CannotReopenFitterComplete, Resources.GetString(Resource.String.CannotReopenFitterComplete)}
            };

            var item = adapter[position];

            // An empty ExtraValue means the job can be opened: the editor starts with the job
            // number, and this search screen finishes. The empty value is also passed along as the
            // rejection status.
            if (string.IsNullOrWhiteSpace(item.ExtraValue))
            {
                var intent = new Intent(this, typeof(EditWSJobActivity));
                intent.PutExtra(EditWSJobActivity.JobNoKey, item.Value);
                intent.PutExtra(EditWSJobActivity.SelectionRejectionStatusKey, item.ExtraValue);

                StartActivity(intent);
                Finish();
            }
            else
            {
                int rejectionReasonCode;
                // A numeric ExtraValue shows its message, e.g. "2" gives NotInLoggedInDepot, and
                // non-numeric text shows nothing. A number outside 0 to 3 has no entry, so the
                // dictionary lookup throws KeyNotFoundException.
                if(int.TryParse(item.ExtraValue, out rejectionReasonCode))
                    DialogHelper.ShowWarning(this, Resources.GetString(Resource.String.CannotSelectTitle) , rejectionMessages[(SelectionRejectionEnum)rejectionReasonCode]);
            }
        }
    }
}
