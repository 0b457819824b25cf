/*
 * Opens an item test against extended test definitions. It reuses the TestActivity flow, but
 * builds an ExtendedTestDefinitionsController from the intent's job, service and meter extras and
 * gives it a callback that restores lines saved as incomplete. It also swaps the plain results tab
 * for ExtendedTestDefinitionsResultsFragment and runs the controller's auto-save thread only while
 * the screen is in the foreground.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.OS;
using Android.Views;

using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.ExtendedTestDefinitions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.TestHelpers;
using elsaRa.Mobile.Core.ServiceModule;
using elsaRa.Mobile.UI.Droid.Support;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.ExtendedTestDefinitions
{
    /// <summary>
    /// A test against extended test definitions (result options, notes and photos per line), from a
    /// workshop job (JobItemRecIdKey, JobHdrRecIdKey, FinalInspectionKey, JobItemTestRecidKey), a
    /// service book-out (FromServiceKey and the service extras) or a POD line. Lines saved as
    /// incomplete on the server are filled back in when the test opens.
    /// </summary>
    [Activity(Label = "@string/Test", WindowSoftInputMode = SoftInput.AdjustPan)]
    internal class ExtendedTestDefinitionsActivity : TestActivity
    {
        /// <summary>
        /// This cast only works because GetController here always stores an
        /// ExtendedTestDefinitionsController in the shared controller field.
        /// </summary>
        private ExtendedTestDefinitionsController ExtendedController => (ExtendedTestDefinitionsController)controller;

        protected override void GetController()
        {
            var serviceDate = Intent.GetStringExtra("ServiceDateKey");
            decimal newMeter;
            // TryParse leaves newMeter at 0 when the extra is missing or not a number. For example
            // "1250.5" gives 1250.5 and null gives 0.
            decimal.TryParse(Intent.GetStringExtra("NewMeterKey"), out newMeter);

            // A missing or empty ServiceDateKey falls back to the current time; otherwise it must
            // hold a JSON-serialized DateTime. ServiceQtyKey and OnSiteServRep default to 0 when
            // absent.
            controller = new ExtendedTestDefinitionsController((IAppServices)Session, new ImageLoader(Session, this),
                new ExtendedTestDefsTestHelper(Session), ItemHelper.GetProductSpecificInstance(Session),
                new ServiceHelper(Session), new TestTextManager(Session), CompleteActivity,
                Intent.GetStringExtra("JobItemRecIdKey"),
                Intent.GetStringExtra("JobHdrRecIdKey"),
                UpdateItemsFromIncompleteTest,
                Intent.GetBooleanExtra("FinalInspectionKey", false),
                Intent.GetStringExtra("JobItemTestRecidKey"),
                Intent.GetBooleanExtra("FromServiceKey", false),
                newMeter,
                Intent.GetBooleanExtra("UpdateServiceDateKey", false),
                string.IsNullOrEmpty(serviceDate) ? DateTime.Now : JsonConvert.DeserializeObject<DateTime>(serviceDate),
                Intent.GetStringExtra("ServiceDetailsKey"),
                Intent.GetDoubleExtra("ServiceQtyKey", 0),
                Intent.GetStringExtra("ServiceTestDepot"),
                Intent.GetIntExtra("OnSiteServRep", 0));
            // The controller is stored in the retained task fragment, so after recreation the base
            // OnCreate reuses it instead of calling GetController again.
            taskFragment.Controller = controller;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Starting here and stopping in OnPause keeps auto-saving to the time the activity is
            // resumed.
            ExtendedController.StartAutoSaveThread();
        }

        protected override void OnPause()
        {
            base.OnPause();
            ExtendedController.StopAutoSaveThread();
        }

        public override void InitializeFragment(Fragment fragment)
        {
            // Only the extended results fragment is handled here; the header and signature
            // fragments fall through to the base.
            if (fragment is ExtendedTestDefinitionsResultsFragment)
            {
                ((ExtendedTestDefinitionsResultsFragment)fragment).Init(controller);
            }
            else
            {
                base.InitializeFragment(fragment);
            }
        }

        protected override Fragment GetFragment(string tag)
        {
            if (tag == ExtendedTestDefinitionsResultsFragment.FragmentTag)
            {
                return new ExtendedTestDefinitionsResultsFragment();
            }

            return base.GetFragment(tag);
        }

        protected override void SetupTabs()
        {
            // Tab order is Test, then Results, then the optional Signature tab, which stays last
            // so the results tab's Continue button can select it.
            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(Resource.String.Test, ServiceTests.ServiceTestHeaderFragment.FragmentTag);
            // The Results tab's tag maps through GetFragment to the extended results fragment
            // instead of TestResultsFragment.
            tabManager.AddFragment(Resource.String.Results, ExtendedTestDefinitionsResultsFragment.FragmentTag);
            if (controller.CaptureSignature)
            {
                tabManager.AddFragment(Resource.String.Signature, TestSignatureFragment.FragmentTag);
            }
        }

        /// <summary>
        /// Lines saved as incomplete are matched to the test's lines by their definition.
        /// </summary>
        private void UpdateItemsFromIncompleteTest(List<IncompleteTDTestResLineDTO> lines)
        {
            foreach (var saved in lines)
            {
                // Each saved line fills the first result with the same definition id. Saved lines
                // with no match are skipped, and a later saved line for the same id overwrites an
                // earlier one.
                var line = controller.State.Results.FirstOrDefault(x => x.ExtendedTestDefRecId == saved.TestDefId);

                if (line != null)
                {
                    line.ResultText = saved.Result;
                    line.ExtendedTestResNotes = saved.Notes;
                }
            }

            // The state-changed event is raised once, after all lines are copied, so the fragments
            // refresh a single time.
            controller.RaiseStateChanged();
        }
    }
}
