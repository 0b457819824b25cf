/*
 * Hosts a three-tab wizard for creating a corporate job. The wizard is driven by a
 * JobCreationController that this activity builds with factories and three search callbacks. When
 * the controller calls a callback, the activity starts a search activity with the search text and
 * a request code. OnActivityResult matches that code, reads the chosen values from the result
 * intent and passes them to the controller. Pause and resume are forwarded to the controller
 * before the base class runs. Cancelling shows a confirmation dialog, and confirming resets the
 * controller and finishes the activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Workshop;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobCreation;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Search;
using elsaRa.Mobile.UI.Droid.Support;
using System;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate
{
    [Activity(Label = "@string/WorkshopJobCreation", WindowSoftInputMode = SoftInput.AdjustPan)]
    class CorporateJobCreationActivity : MVVMMultiFragmentActivityBase<JobCreationController>
    {
        /// <summary>
        /// Each search trigger passes one of these codes to StartActivityForResult, and
        /// OnActivityResult switches on it, so the three values must stay distinct within this
        /// activity.
        /// </summary>
        const int AccountSearchRequestCode = 1;
        const int JobManagerSearchRequestCode = 2;
        const int ContractSearchRequestCode = 3;
        
        protected override void SetupTabs()
        {
            // The tab manager creates each fragment on demand through GetFragment, looked up by
            // the tag given in AddFragment.
            tabManager = new TabManager
                (
                    this,
                    GetFragment,
                    1
                );

            // Each tag added here must match one of the strings tested in GetFragment, or creating
            // that tab throws.
            tabManager.AddFragment(Resource.String.JobWizardHeaderFragment, "JobCreationHeaderFragment");
            tabManager.AddFragment(Resource.String.JobWizardItemsFragment, "JobCreationItemsFragment");
            tabManager.AddFragment(Resource.String.JobWizardDocumentsFragment, "JobCreationDocumentsFragment");
        }

        protected override Fragment GetFragment(string tag)
        {
            if (tag == "JobCreationHeaderFragment")
                return new JobCreationHeaderFragment();
            if (tag == "JobCreationItemsFragment")
                return new JobCreationItemsFragment();
            if (tag == "JobCreationDocumentsFragment")
                return new JobCreationDocumentsFragment();

            // Any tag other than the three known ones ends here.
            throw new Exception("Unexpected fragment");
        }

        /// <summary>
        /// The three trigger methods are handed to the controller as delegates, so the controller
        /// can start a search without building Android intents itself.
        /// </summary>
        protected override JobCreationController BuildNewController()
        {
            var jobHeaderTypes = new JobHeaderTypesFactory();
            var statuses = new JobStatusFactory();

            return new JobCreationController(
                Session,
                jobHeaderTypes,
                statuses,
                AccountSearchTrigger,
                JobManagerSearchTrigger,
                ContractNumberSearchTrigger
                );
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case AccountSearchRequestCode:
                    // On an OK result, a missing extra throws instead of passing null to the
                    // controller. The return skips the base handler, so only non-OK results and
                    // unknown request codes reach it.
                    if (resultCode == Result.Ok)
                    {
                        var code = data.GetStringExtra("CodeKey") ?? throw new ArgumentNullException("Code");
                        var name = data.GetStringExtra("NameKey") ?? throw new ArgumentNullException("NameKey");
                        controller.UpdateAccountDetails(code, name);
                        return;
                    }
                    break;
                // Job manager results carry a user name as a third value, which account results do
                // not have.
                case JobManagerSearchRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        var code = data.GetStringExtra("CodeKey") ?? throw new ArgumentNullException("Code");
                        var name = data.GetStringExtra("NameKey") ?? throw new ArgumentNullException("NameKey");
                        var username = data.GetStringExtra("UserNameKey") ?? throw new ArgumentNullException("UserNameKey");

                        controller.UpdateJobManagerDetails(code, name, username);
                        return;
                    }
                    break;
                // Contract results use the ContNoKey and DetailsKey extras rather than the code
                // and name keys of the other two searches.
                case ContractSearchRequestCode:
                    if (resultCode == Result.Ok)
                    {
                        var code = data.GetStringExtra("ContNoKey") ?? throw new ArgumentNullException("ContNo");
                        var name = data.GetStringExtra("DetailsKey") ?? throw new ArgumentNullException("DetailsKey");
                        controller.UpdateContractDetails(code, name);
                        return;
                    }
                    break;
            }

            // Reached for cancelled searches and for request codes not handled above.
            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnPause()
        {
            // The controller is notified before the base lifecycle call.
            controller.OnActivityPause();

            base.OnPause();
        }

        protected override void OnResume()
        {
            controller.OnActivityResume();

            base.OnResume();
        }

        protected override void HandleActivityCancel()
        {
            // The controller state is cleared before the base class handles the cancel.
            controller.Reset();

            base.HandleActivityCancel();
        }

        /// <summary>
        /// The text typed so far is sent to the search screen as its "SearchText" extra.
        /// </summary>
        protected void AccountSearchTrigger(string searchText)
        {
            var intent = new Intent(this, typeof(CustomerSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, AccountSearchRequestCode);
        }

        protected void JobManagerSearchTrigger(string searchText)
        {
            var intent = new Intent(this, typeof(JobManagerSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, JobManagerSearchRequestCode);
        }

        protected void ContractNumberSearchTrigger(string searchText)
        {
            var intent = new Intent(this, typeof(ContractSearchSearchActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, ContractSearchRequestCode);
        }

        private void AbandonAndClose()
        {
            // The confirmation text is a format string with the header tab's title substituted
            // into it.
            var message = Resources.GetString(Resource.String.ConfirmCloseJobHeader);
            message = string.Format(message, Resources.GetString(Resource.String.JobWizardHeaderFragment));

            DialogHelper.ShowAreYouSure(
                this,
                message,
                (x, y) =>
                {
                    // Only the confirm button resets the controller and closes the activity. The
                    // other button does nothing, so the wizard stays open with its data intact.
                    controller.Reset();
                    Finish();
                },
                (x, y) =>
                {
                }
            );
        }

        protected override void RequestCancel()
        { 
            // The flag is set before the dialog appears, so it is already true whether or not the
            // user confirms.
            cancelRequested = true;
            AbandonAndClose();
        }
    }
}
