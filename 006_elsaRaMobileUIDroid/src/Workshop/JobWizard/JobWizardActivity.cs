/*
 * Hosts the workshop job wizard as a row of tabs and shows only as many leading tabs as the
 * controller's state allows. OnCreate takes the JobWizardController from the retained
 * JobWizardTaskFragment or builds one, subscribes to its events, adds the tabs in a fixed order
 * (some only by system option or for corporate sessions) and trims them to the state. Each
 * FormStateChanged shows or hides tabs and may select one. Message events become dialogs, and a
 * saved job opens the job sheet e-mail screen. Fragments get the controller when they call
 * InitializeFragment, and subclasses can supply their own controller and finish page.
 */
namespace elsaRa.Mobile.UI.Droid.Workshop.JobWizard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;

    using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
    using elsaRa.Mobile.AppBusinessServices.Workshop;
    using elsaRa.Mobile.Core.Helpers;
    using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
    using elsaRa.Mobile.Core.Workshop;
    using elsaRa.Mobile.Interfaces;
    using Resource = elsaRa.Mobile.UI.Droid.Resource;
    using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
    using elsaRa.Mobile.UI.Droid.Email;
    using elsaRa.Mobile.UI.Droid.Support;
    using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate;
    using elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments;
    using elsaRa.Mobile.UI.Droid.Workshop.JobWizard.Fragments.NonTimerLabour;

    using static elsaRa.Mobile.AppBusinessServices.Workshop.JobWizardController;

    /// <summary>
    /// Wizard for working a workshop job: find the job, start it, work each item (labour, parts,
    /// tests), then notes and sign-off. The tabs open in order as the job moves on: the job search
    /// alone, then the start page, then the item list, then the pages of the selected item.
    /// The controller lives in the retained JobWizardTaskFragment, which the fragments also use.
    /// </summary>
    [Activity(Label = "@string/WorkshopJob", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class JobWizardActivity : ActivityBase, IFragmentActivity
    {
        public const string JobNoKey = "JobNo";
        public const string FinishOnResetKey = "FinishOnReset";
        public const string TaskFragmentTag = "JobWizardTaskFragment";

        private const string JobTag = "Job";
        private const string StartTag = "Start";
        private const string ItemsTag = "Items";
        private const string LabourTag = "Labour";
        private const string PartsTag = "Parts";
        private const string POTag = "PO";
        private const string TestsTag = "Tests";
        private const string FinalInspectionTag = "FinalInspection";
        private const string MeterTag = "Meter";
        private const string NotesTag = "Notes";
        private const string DocumentsTag = "Documents";
        private const string FinishTag = "Finish";

        /// <summary>
        /// This is protected so that a subclass's BuildController can set it, and it is shared with
        /// the task fragment, which outlives this activity.
        /// </summary>
        protected JobWizardController controller;
        protected JobWizardTaskFragment taskFragment;

        private TabManager tabManager;

        /// <summary>
        /// Tags of the tabs in the order they are added; the options leave some out.
        /// </summary>
        private readonly List<string> tabTags = new List<string>();

        /// <summary>
        /// How many tabs, from the first, are shown now.
        /// </summary>
        private int visibleTabs;

        /// <summary>
        /// This is read from the FinishOnResetKey extra, and when true the wizard closes with
        /// Result.Ok once a loaded job has been reset.
        /// </summary>
        private bool finishOnReset;
        /// <summary>
        /// Records whether a job has been loaded at any time in this activity, and it starts from
        /// the state so that a restart with an open job still counts.
        /// </summary>
        private bool jobWasLoaded;

        /// <summary>
        /// The action bar's up button closes the wizard at once, unlike Back, which goes through
        /// the tab manager first.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // Back goes to the first tab before it leaves the screen.
            if (tabManager == null || !tabManager.GoBack())
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Every page gets the same controller. The page from GetFinishFragment receives it only if
        /// it derives from one of these types, and any other fragment is left without it.
        /// </summary>
        public void InitializeFragment(Fragment fragment)
        {
            switch (fragment)
            {
                case JobFragment f: f.Init(controller); break;
                case StartFragment f: f.Init(controller); break;
                case ItemsFragment f: f.Init(controller); break;
                case LabourFragment f: f.Init(controller); break;
                case NonTimerLabourFragment f: f.Init(controller); break;
                case PartsFragment f: f.Init(controller); break;
                case POFragment f: f.Init(controller); break;
                case TestsFragment f: f.Init(controller); break;
                case FinalInspectionFragment f: f.Init(controller); break;
                case MeterFragment f: f.Init(controller); break;
                case NotesFragment f: f.Init(controller); break;
                case DocumentsFragment f: f.Init(controller); break;
                case FinishFragment f: f.Init(controller); break;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The task fragment is looked up by TaskFragmentTag, and a fresh one has no
            // controller, which the null check below detects.
            taskFragment = TaskFragment.GetFragment<JobWizardTaskFragment>(FragmentManager, TaskFragmentTag);

            // A retained controller is kept across a restart; otherwise the wizard builds its own.
            if (taskFragment.Controller == null)
            {
                // An override must set both controller and taskFragment.Controller, because the
                // rest of OnCreate reads controller.State and a restart looks for the controller
                // in the task fragment.
                BuildController();
            }
            else
            {
                controller = taskFragment.Controller;
            }

            finishOnReset = Intent.GetBooleanExtra(FinishOnResetKey, false);
            jobWasLoaded = controller.State.JobLoaded;

            // Handlers are added on every create and removed in OnDestroy, because the controller
            // lives on in the task fragment and a destroyed activity would otherwise keep
            // receiving its events.
            controller.FormStateChanged += controller_FormStateChanged;
            controller.ShowMessage += controller_ShowMessage;
            controller.ShowBackOrderMessage += controller_ShowTextMessage;
            controller.ShowCXAPIMessage += controller_ShowTextMessage;
            controller.JobSaved += controller_JobSaved;

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // RefreshTabs with NoChange only trims or extends the tabs to the state, because
            // TagForSelection gives null for it and no tab is selected.
            SetupTabs();
            RefreshTabs(FormStateChangeEventArgs.SelectTabEnum.NoChange);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowMessage -= controller_ShowMessage;
                controller.ShowBackOrderMessage -= controller_ShowTextMessage;
                controller.ShowCXAPIMessage -= controller_ShowTextMessage;
                controller.JobSaved -= controller_JobSaved;
            }
        }

        /// <summary>
        /// Builds the standard wizard controller, sets it up from the saved state and hands it to
        /// the task fragment. The job creation wizards build their own.
        /// </summary>
        protected virtual void BuildController()
        {
            var wizardController = new JobWizardController(
                Session,
                new ImageLoader(Session, this),
                WorkshopLoadHelper.GetProductSpecificInstance(Session),
                new WorkshopJobTextManager(Session),
                new StockItemAvailabilityHelper(Session),
                new JobStatusFactory());

            // Initialize runs before the controller is stored, so the state is ready when OnCreate
            // reads it.
            wizardController.Initialize();
            controller = wizardController;
            taskFragment.Controller = controller;
        }

        /// <summary>
        /// The last page of the wizard.
        /// </summary>
        protected virtual Fragment GetFinishFragment()
        {
            return new FinishFragment();
        }

        private void SetupTabs()
        {
            // The tab manager creates each page on demand through GetFragment.
            tabManager = new TabManager(this, GetFragment, 1);

            // The order matters, because TabsForState counts tabs from the front, so Job, Start
            // and Items must stay first and in this order.
            AddTab(Resource.String.Job, JobTag);
            AddTab(Resource.String.Start, StartTag);
            AddTab(Resource.String.Items, ItemsTag);
            AddTab(Resource.String.Hours, LabourTag);
            AddTab(Resource.String.Parts, PartsTag);

            // With both options off and a non-corporate session, eight tags are added: Job, Start,
            // Items, Labour, Parts, Tests, Notes and Finish. Each option adds one more tab and a
            // corporate session adds two.
            if (Session.MobileSystemOptions.PORequest)
            {
                AddTab(Resource.String.PORequest, POTag);
            }

            AddTab(Resource.String.Tests, TestsTag);

            if (Session.MobileSystemOptions.FinalInspection)
            {
                AddTab(Resource.String.FinalInspection, FinalInspectionTag);
            }

            if (Session.IsCorporate)
            {
                AddTab(Resource.String.MeterReading, MeterTag);
            }

            AddTab(Resource.String.tab_contractNotes, NotesTag);

            if (Session.IsCorporate)
            {
                AddTab(Resource.String.Documents, DocumentsTag);
            }

            AddTab(Resource.String.Finish, FinishTag);

            // visibleTabs starts at every added tab, so the first RefreshTabs hides and reshows
            // the tabs when the state wants fewer, and when it wants all of them the tabs stay as
            // added.
            visibleTabs = tabTags.Count;
        }

        private void AddTab(int title, string tag)
        {
            tabManager.AddFragment(title, tag);
            tabTags.Add(tag);
        }

        /// <summary>
        /// This returns null for a tag it does not know.
        /// </summary>
        private Fragment GetFragment(string tag)
        {
            switch (tag)
            {
                case JobTag: return new JobFragment();
                case StartTag: return new StartFragment();
                case ItemsTag: return new ItemsFragment();
                case LabourTag:
                    // Without the timer the fitter types the hours in.
                    return Session.MobileSystemOptions.DisableWorkshopTimerFacility ? (Fragment)new NonTimerLabourFragment() : new LabourFragment();
                case PartsTag: return new PartsFragment();
                case POTag: return new POFragment();
                case TestsTag: return new TestsFragment();
                case FinalInspectionTag: return new FinalInspectionFragment();
                case MeterTag: return new MeterFragment();
                case NotesTag: return new NotesFragment();
                case DocumentsTag: return new DocumentsFragment();
                case FinishTag: return GetFinishFragment();
            }

            return null;
        }

        /// <summary>
        /// Number of tabs, from the first, open in the controller's state: the job search alone,
        /// then the start page, then the item list; every page once an item is selected.
        /// </summary>
        private int TabsForState()
        {
            // For example, a selected job that has not been started shows 2 tabs (Job, Start), and
            // once started it shows 3 (Job, Start, Items). Any state not listed here shows only
            // Job.
            switch (controller.State.State)
            {
                case JobWizardFormState.StateEnum.JobSelected: return controller.State.Started ? 3 : 2;
                case JobWizardFormState.StateEnum.JobStarted: return 3;
                case JobWizardFormState.StateEnum.ItemSelected: return tabTags.Count;
                default: return 1;
            }
        }

        private void RefreshTabs(FormStateChangeEventArgs.SelectTabEnum selectTab)
        {
            // Tabs change only when the count differs. When shrinking, HideTabs runs before the
            // shorter prefix is shown, and when growing, the longer prefix is simply shown. For
            // example, going from 8 tabs to 3 hides the tabs and then shows Job, Start and Items.
            var wanted = TabsForState();

            if (wanted != visibleTabs)
            {
                if (wanted < visibleTabs)
                {
                    tabManager.HideTabs();
                }

                tabManager.ShowTabs(tabTags.Take(wanted).ToArray());
                visibleTabs = wanted;
            }

            // The selection is made after the tab change, so a tab that has just been shown can be
            // selected, while NoChange and any unlisted value leave the current tab alone.
            var tag = TagForSelection(selectTab);
            if (tag != null)
            {
                tabManager.SelectTab(tag);
            }
        }

        private static string TagForSelection(FormStateChangeEventArgs.SelectTabEnum selectTab)
        {
            switch (selectTab)
            {
                case FormStateChangeEventArgs.SelectTabEnum.First: return JobTag;
                case FormStateChangeEventArgs.SelectTabEnum.SelectItem: return ItemsTag;
                case FormStateChangeEventArgs.SelectTabEnum.SelectParts: return PartsTag;
                case FormStateChangeEventArgs.SelectTabEnum.PO: return POTag;
                case FormStateChangeEventArgs.SelectTabEnum.Notes: return NotesTag;
                case FormStateChangeEventArgs.SelectTabEnum.Meter: return MeterTag;
                case FormStateChangeEventArgs.SelectTabEnum.FinalInspections: return FinalInspectionTag;
                case FormStateChangeEventArgs.SelectTabEnum.Documents: return DocumentsTag;
                default: return null;
            }
        }

        private void controller_FormStateChanged(object sender, FormStateChangeEventArgs e)
        {
            // The work is posted to the UI thread because it changes tabs or finishes the
            // activity, and the controller's save runs in the task fragment's background work.
            RunOnUiThread(() =>
            {
                // A job that was open and is gone again has been saved (the controller resets
                // after the save); a wizard opened for one job then closes.
                if (controller.State.JobLoaded)
                {
                    jobWasLoaded = true;
                }
                else if (jobWasLoaded && finishOnReset)
                {
                    SetResult(Result.Ok);
                    Finish();
                    // Returning here skips RefreshTabs, so the closing activity does not rebuild
                    // its tabs.
                    return;
                }

                RefreshTabs(e.SelectTab);
            });
        }

        private void controller_ShowMessage(object sender, ShowMessageEnumEventArgs<WorkshopJobMessage> e)
        {
            RunOnUiThread(() =>
            {
                // This handler shares the WorkshopJob caption with the text handler and turns the
                // message enum into a string resource through MessageText.
                var caption = Resources.GetString(Resource.String.WorkshopJob);
                DialogHelper.ShowMessage(this, caption, Resources.GetString(MessageText(e.Message)));
            });
        }

        /// <summary>
        /// Serves both the back-order and the CXAPI message events, passing their arguments
        /// straight to the dialog helper.
        /// </summary>
        private void controller_ShowTextMessage(object sender, ShowMessageEventArgs e)
        {
            RunOnUiThread(() =>
            {
                var caption = Resources.GetString(Resource.String.WorkshopJob);
                DialogHelper.ShowMessage(this, caption, e);
            });
        }

        /// <summary>
        /// Offers the job sheet e-mail to the delivery address once the job is saved.
        /// </summary>
        private void controller_JobSaved(object sender, SendEmailEventArgs e)
        {
            RunOnUiThread(() =>
            {
                var intent = new Intent(this, typeof(WrkJobSheetEmailActivity));
                intent.PutExtra(SendEmailActivityBase.Address1Key, e.DelEmail);
                intent.PutExtra(WrkJobSheetEmailActivity.jobNoKey, e.JobNo);
                StartActivity(intent);
            });
        }

        private static int MessageText(WorkshopJobMessage message)
        {
            switch (message)
            {
                case WorkshopJobMessage.InvalidJobStatus: return Resource.String.WorkshopJobInvalidJobStatus;
                case WorkshopJobMessage.InvalidJob: return Resource.String.WorkshopJobInvalidJob;
                case WorkshopJobMessage.CompleteAllItems: return Resource.String.complete_items;
                case WorkshopJobMessage.PrintedName: return Resource.String.missing_printedname;
                case WorkshopJobMessage.EmployeeSignature: return Resource.String.WorkshopJobEmployeeSignature;
                case WorkshopJobMessage.CustomerSignature: return Resource.String.missing_customersignature;
                case WorkshopJobMessage.PhotosRequired: return Resource.String.WorkshopJobPhotosRequired;
                case WorkshopJobMessage.InsufficientUserRightsCannotCompleteWorkshop: return Resource.String.WorkshopJobInsufficientUserRights;
                case WorkshopJobMessage.UnallocatedGroupAllocation: return Resource.String.WorkshopJobUnallocatedGroupAllocation;
                case WorkshopJobMessage.CannotFindJob: return Resource.String.WorkshopJobCannotFindJob;
                case WorkshopJobMessage.CannotFindSupplierInfo: return Resource.String.WorkshopJobCannotFindSupplierInfo;
                case WorkshopJobMessage.MarkAsBackOrder: return Resource.String.WorkshopJobMarkAsBackOrder;
                case WorkshopJobMessage.IssueWithAPICall: return Resource.String.WorkshopJobIssueWithAPICall;
                case WorkshopJobMessage.FinalInspections: return Resource.String.WorkshopJobFinalInspections;
                // Any value not listed above falls back to the meter reading text.
                default: return Resource.String.WorkshopJobMeterReadingRequired;
            }
        }
    }
}
