/*
 * Workshop job wizard started from a serialized job. BuildController reads the job JSON from the
 * launching Intent and creates the helpers a CreatedJobWizardController needs. It initializes that
 * controller, loads the job into it, and then gives it to both the activity and the task fragment.
 * GetFinishFragment supplies the job-creation variant of the wizard's finish step.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office;
using elsaRa.Mobile.Core.Workshop;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate;
using elsaRa.Mobile.UI.Droid.Workshop.JobWizard;
using elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office
{
    [Activity(Label = "@string/WorkshopJob", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    class JobCreationJobWizardActivity : JobWizardActivity
    {
        /// <summary>
        /// Intent extra key under which the caller passes the job as JSON.
        /// </summary>
        public const string JobKey = "JobKey";

        protected override void BuildController()
        {
            var json = Intent.GetStringExtra(JobKey);

            // A null, empty or whitespace value throws an exception instead of opening an empty
            // wizard.
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentException("Job JSON is missing");
            }

            //Setup dependencies
            var workshopHelper = WorkshopLoadHelper.GetProductSpecificInstance(Session);
            var jobTextManager = new WorkshopJobTextManager(Session);
            var jobStatusFactory = new JobStatusFactory();
            var stockItemAvailabilityHelper = new StockItemAvailabilityHelper(Session);

            var imageLoader = new ImageLoader(Session, this);

            //Setup controller
            var jobWizardController = new CreatedJobWizardController(Session, imageLoader, workshopHelper, jobTextManager, stockItemAvailabilityHelper, jobStatusFactory);
            jobWizardController.Initialize();
            // Initialize runs before the job is loaded from JSON; the job data goes into the
            // controller only after it is set up.
            jobWizardController.LoadJobFromJson(json);

            //assign the controller
            controller = jobWizardController;
            // The task fragment gets the same controller instance as the activity, so both work on
            // one job.
            taskFragment.Controller = controller;
        }

        protected override Fragment GetFinishFragment()
        {
            // This finish step replaces the wizard's default last page with one for a newly
            // created job.
            return new FinishFragmentCreateWorkshopJob();
        }
    }
}
