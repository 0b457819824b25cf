/*
 * Base screen for recording a test. A TestController, kept in a retained task fragment, survives
 * recreation, and tabs are built whose fragments fetch that controller through InitializeFragment.
 * On first creation the intent decides what to load: POD, job, service record, or item and test
 * search. When the controller reports completion, the result extras are set, optionally the
 * certificate email is opened, and a tag is printed before the activity finishes. Subclasses
 * override GetController, GetFragment, SetupTabs and LoadFromIntent to swap in their own
 * controller and tabs.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.Zebra;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.TestHelpers;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Email;
using elsaRa.Mobile.UI.Droid.ServiceModule.PrintTags;
using elsaRa.Mobile.UI.Droid.ServiceModule.ServiceTests;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;

namespace elsaRa.Mobile.UI.Droid.ServiceModule
{
    /// <summary>
    /// Records one test of an item: header, results and (when the options ask for one) signature
    /// tabs over a controller kept in a retained task fragment. Started with the item, test and
    /// service record or job in its extras; hands back ItemNo, TestRecId, mobileRecIdKey, FailedKey
    /// and PartialSaveKey. A test whose definition asks for a tag prints it on the depot's default
    /// printer, or on one picked in Select_ZebraPrinterActivity.
    /// </summary>
    [Activity(Label = "@string/Test", WindowSoftInputMode = SoftInput.AdjustPan)]
    class TestActivity : ActivityBase, IFragmentActivity, QuestionDialogFragment.IQuestionDialogListener
    {
        /// <summary>
        /// The retained task fragment is found again under this tag after a configuration change.
        /// </summary>
        private const string TaskFragmentTag = "TestTaskFragment";
        /// <summary>
        /// ExitDialog identifies the leave-confirmation in HandleQuestionDialogYes;
        /// SelectPrinterRequestCode identifies the printer picker in OnActivityResult.
        /// </summary>
        private const int ExitDialog = 1;
        private const int SelectPrinterRequestCode = 1;

        /// <summary>
        /// Kept in a field because printing may have to wait for the printer picker to return.
        /// </summary>
        private byte[] tagToPrint;

        protected TestController controller;
        protected TaskFragmentWrapper<TestController> taskFragment;
        protected TabManager tabManager;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // This finds the retained wrapper by tag or creates one.
            taskFragment = TaskFragment.GetFragment(FragmentManager, TaskFragmentTag, tag => new TaskFragmentWrapper<TestController>(tag));
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // A null controller means a first start rather than a recreation, so only then is the
            // intent read and loaded.
            if (taskFragment.Controller == null)
            {
                GetController();
                // FromLogin is set before LoadFromIntent because subclasses decide what to load
                // from it.
                controller.FromLogin = Intent.GetBooleanExtra("FromLogin", false);
                LoadFromIntent();
            }
            else
            {
                controller = taskFragment.Controller;
                // The controller outlives the activity: its callback must end this instance.
                controller.CompleteActivity = CompleteActivity;
            }

            // Handlers are added on every creation and removed in OnDestroy, so the long-lived
            // controller only calls into the live instance.
            controller.FormStateChanged += controller_FormStateChanged;
            controller.ShowMessage += controller_ShowMessage;

            // SetupTabs comes last because it reads CaptureSignature from the controller.
            SetupTabs();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.FormStateChanged -= controller_FormStateChanged;
                controller.ShowMessage -= controller_ShowMessage;
            }
        }

        /// <summary>
        /// Sources are tried in order: PODNo, then JobNo, then ServiceRecord, then ItemNo alone. An
        /// intent with both JobNo and ServiceRecord loads from the job and passes the service
        /// record along. With none of these, nothing is loaded and the user searches from the
        /// header.
        /// </summary>
        protected virtual void LoadFromIntent()
        {
            string serviceRecord = Intent.GetStringExtra("ServiceRecord");
            string jobNo = Intent.GetStringExtra("JobNo");
            string itemNo = Intent.GetStringExtra("ItemNo");
            string testCode = Intent.GetStringExtra("TestCode");
            int parentTransaction = Intent.GetIntExtra("ParentTransaction", 0);

            // ContNo is set before any load; only the POD path also passes it as an argument.
            controller.State.ContNo = Intent.GetStringExtra("ContNo");

            string podNo = Intent.GetStringExtra("PODNo");

            if (podNo != null)
            {
                controller.LoadChecklistFromJourney(podNo, controller.State.ContNo, serviceRecord, itemNo, testCode, parentTransaction,
                    Intent.GetStringExtra("JobWizardFormStateTestKey"), Intent.GetIntExtra("JourneyType", 0), Intent.GetBooleanExtra("IsXHire", false));
            }
            else if (jobNo != null)
            {
                controller.LoadTestFromJob(jobNo, serviceRecord, itemNo, testCode, parentTransaction,
                    Intent.GetStringExtra("JobWizardFormStateTestKey"));
            }
            else if (serviceRecord != null)
            {
                controller.LoadTestFromServiceRecord(serviceRecord, itemNo, testCode, parentTransaction);
            }
            else if (itemNo != null)
            {
                controller.SearchForItem(itemNo);
                // The test is searched only after its item, and only when a test code was given.
                if (testCode != null)
                {
                    controller.SearchForTest(testCode);
                }
            }
        }

        public virtual void InitializeFragment(Fragment fragment)
        {
            // Fragments call this from their OnActivityCreated; unknown fragment types are ignored
            // here.
            if (fragment is ServiceTestHeaderFragment)
            {
                ((ServiceTestHeaderFragment)fragment).Init(controller);
            }
            else if (fragment is TestResultsFragment)
            {
                ((TestResultsFragment)fragment).Init(controller);
            }
            else if (fragment is TestSignatureFragment)
            {
                ((TestSignatureFragment)fragment).Init(controller);
            }
        }

        /// <summary>
        /// Unknown tags return null; subclasses check their own tags before calling this.
        /// </summary>
        protected virtual Fragment GetFragment(string tag)
        {
            switch (tag)
            {
                case ServiceTestHeaderFragment.FragmentTag:
                    return new ServiceTestHeaderFragment();
                case TestResultsFragment.FragmentTag:
                    return new TestResultsFragment();
                case TestSignatureFragment.FragmentTag:
                    return new TestSignatureFragment();
            }
            return null;
        }

        protected virtual void SetupTabs()
        {
            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(Resource.String.Test, ServiceTestHeaderFragment.FragmentTag);
            tabManager.AddFragment(Resource.String.Results, TestResultsFragment.FragmentTag);
            // The signature tab exists only when the controller captures a signature, and it is
            // always the last tab.
            if (controller.CaptureSignature)
            {
                tabManager.AddFragment(Resource.String.Signature, TestSignatureFragment.FragmentTag);
            }
        }

        protected virtual void GetController()
        {
            controller = new ServiceTestController(Session, new ImageLoader(Session, this),
                TestHelperBase.GetProductSpecificInstance(Session), ItemHelper.GetProductSpecificInstance(Session),
                new ServiceHelper(Session), new TestTextManager(Session), CompleteActivity);
            taskFragment.Controller = controller;
        }

        /// <summary>
        /// Called by the controller once the test is saved. State is read before Reset clears it.
        /// </summary>
        public virtual void CompleteActivity(bool partialSave)
        {
            // These values are read before Reset clears the state.
            string itemNo = controller.State.ItemNo;
            string linkRecId = controller.State.LinkRecId;
            string mobileRecId = controller.State.MobileRecid;
            // Any overall result other than Pass is reported as a failure through FailedKey.
            bool pass = controller.State.OverallResult == TestFormState.OverallResultEnum.Pass;
            // A test definition that asks for a tag has it printed as the screen closes.
            tagToPrint = controller.State.TestDefinition?.ExtendedPrintTag == true ? controller.GetTestTag() : null;

            controller.Reset();

            // The email screen opens only when a signature was captured and the email reports
            // option is on. It starts before this activity finishes.
            if (controller.CaptureSignature && Session.MobileSystemOptions.EmailReports)
            {
                CreateEmailActivity(mobileRecId);
            }

            FinishActivity(itemNo, linkRecId, mobileRecId, pass, partialSave);
        }

        protected virtual void CreateEmailActivity(string mobileRecId)
        {
            var intent = new Intent(this, typeof(TestCertEmailActivity));
            // Addresses are joined with ";", so two addresses become "a@x;b@y".
            intent.PutExtra("Address1", string.Join(";", controller.GetEmailAddresses()));
            intent.PutExtra(TestCertEmailActivity.mobileRecidKey, mobileRecId);
            StartActivity(intent);
        }

        protected void FinishActivity(string itemNo, string linkRecId, string mobileRecId, bool success, bool partialSave)
        {
            var data = new Intent();
            data.PutExtra("ItemNo", itemNo);
            data.PutExtra("TestRecId", linkRecId);
            data.PutExtra("mobileRecIdKey", mobileRecId);
            data.PutExtra("FailedKey", !success);
            data.PutExtra("PartialSaveKey", partialSave);
            // The result is set before any printing, so it holds even when Finish is deferred to
            // OnActivityResult.
            SetResult(Result.Ok, data);
            if (tagToPrint != null)
            {
                // Without a default printer for the depot the user picks one first.
                var connection = controller.GetDefaultConnection();
                if (connection == null)
                {
                    // Finish is deferred here and happens in OnActivityResult once the picker
                    // returns.
                    StartActivityForResult(new Intent(this, typeof(Select_ZebraPrinterActivity)), SelectPrinterRequestCode);
                    return;
                }
                controller.PrintTag(connection, tagToPrint);
            }
            Finish();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == SelectPrinterRequestCode)
            {
                // Cancelling the picker, or getting no connection, skips printing, but the
                // activity still finishes.
                var connection = resultCode == Result.Ok
                    ? PrinterHelper.GetSelectedPrintersConnection(data.GetStringExtra("SelectedPrinterAddress"), data.GetStringExtra("SelectedPrinterPortNumber"))
                    : null;
                if (connection != null)
                {
                    controller.PrintTag(connection, tagToPrint);
                }
                Finish();
            }
        }

        public override void OnBackPressed()
        {
            // The tab manager gets the first chance to consume Back.
            if (tabManager != null && tabManager.GoBack())
            {
                return;
            }
            // A test under way is only left after the user confirms.
            if (controller.State.TestDefinition != null)
            {
                // The Yes answer is handled in HandleQuestionDialogYes under ExitDialog.
                DialogHelper.ShowAreYouSure(this, Resource.String.exit, ExitDialog, null);
                return;
            }
            // With no test definition loaded, the user leaves without being asked and no result is
            // set.
            controller.Reset();
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The action bar's up arrow behaves exactly like Back.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        public virtual void HandleQuestionDialogYes(int dialogId)
        {
            if (dialogId == ExitDialog)
            {
                controller.Reset();
                Finish();
            }
        }

        public virtual void HandleQuestionDialogNo(int dialogId)
        {
        }

        protected virtual void controller_FormStateChanged(object sender, EventArgs e)
        {
            // The options menu is rebuilt on each state change, on the UI thread because the event
            // may come from another thread.
            RunOnUiThread(InvalidateOptionsMenu);
        }

        protected virtual void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            RunOnUiThread(() => DialogHelper.ShowMessage(this, e));
        }
    }
}
