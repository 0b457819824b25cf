/*
 * Runs the job wizard for a workshop job created through the corporate flow. The activity builds a
 * CorporateCreatedJobWizardController from session-based helpers, initializes it and shares it
 * with the task fragment. It starts the job once base creation has run, and supplies the finish
 * fragment that creates the workshop job.
 */
using Android.App;
using Android.OS;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Workshop;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.JobWizard;
using elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate
{
    [Activity(Label = "@string/WorkshopJob", WindowSoftInputMode = Android.Views.SoftInput.StateAlwaysHidden)]
    class CorporateJobCreationJobWizardActivity : JobWizardActivity
    {
        protected override void BuildController()
        {
            var factory = WorkshopLoadHelper.GetProductSpecificInstance(Session);
            var textManager = new WorkshopJobTextManager(Session);
            var statuses = new JobStatusFactory();
            var stockItemAvailabilityHelper = new Core.Helpers.StockItemHelpers.StockItemAvailabilityHelper(Session);
            var wizardController = new CorporateCreatedJobWizardController(
                Session,
                new ImageLoader(Session,this),
                factory,
                textManager,
                stockItemAvailabilityHelper,
                statuses
            );

            // Initialize runs before the controller is stored and given to taskFragment, so both
            // hold an already initialized controller.
            wizardController.Initialize();
            controller = wizardController;
            taskFragment.Controller = controller;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The job is started only after the base setup has completed.
            controller.StartJob();
        }

        protected override Fragment GetFinishFragment()
        {
            // The wizard's last step shows the fragment that creates the workshop job.
            return new FinishFragmentCreateWorkshopJob();
        }
    }
}
