/*
 * Shows and edits one job item of a works order as a set of tabbed fragments, driven by a
 * controller rebuilt from JSON the caller puts in the intent extras. The controller reaches back
 * into the activity in two ways: a callback that opens the test selection screen, and three
 * events, which are attached in OnCreate and detached in OnDestroy. A chosen test comes back
 * through OnActivityResult. Answers to the other-depot question come back through the Yes/No
 * listener methods, matched by dialog id.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem;
using elsaRa.Mobile.CommonData.Models;
using static elsaRa.Mobile.CommonData.Models.WorksOrder;
using static elsaRa.Mobile.CommonData.Models.WorksOrderItem;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Helpers;
using elsaRa.Mobile.UI.Droid.Support;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;
using elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.JobCreation;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.JobItem
{
    [Activity(Label = "@string/JobItem", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan)]
    class JobItemActivity : MVVMMultiFragmentActivityBase<elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem.JobItemController>, QuestionDialogFragment.IQuestionDialogListener
    {
        /// <summary>
        /// OnActivityResult matches this request code to recognise the result of the screen opened
        /// by TestSearchTrigger.
        /// </summary>
        private const int TestSelectionRequestCode = 1;
        /// <summary>
        /// Dialog ids passed to ShowYesNoFragment and compared in the Yes/No handlers: 2 is a
        /// question raised by a change of type index, 3 one raised during save.
        /// </summary>
        private const int DialogIdItemOtherDepot = 2;
        private const int DialogIdItemOtherDepotSave = 3;
        /// <summary>
        /// Set only in BuildNewController, and the same instance is handed to the controller.
        /// </summary>
        private JobItemViewModel jobItem;

        protected override TypedTaskFragment<AppBusinessServices.Workshop.JobCreation.Corporate.JobItem.JobItemController> GetTaskFragment()
        {
            return TaskFragment.GetFragment<JobItemTaskFragment>(FragmentManager, "JobItemTaskFragment");
        }

        /// <summary>
        /// Builds a new controller.
        /// </summary>
        /// <returns></returns>
        protected override AppBusinessServices.Workshop.JobCreation.Corporate.JobItem.JobItemController BuildNewController()
        {
            // The caller must supply the item under "JobItemKey" and the header status under
            // "HeaderStatusKey"; if either extra is missing, deserialization gets null and throws,
            // so no controller is built.
            var jobItemString = Intent.GetStringExtra("JobItemKey");
            jobItem = JsonConvert.DeserializeObject<JobItemViewModel>(jobItemString);
            WorksOrder.StatusEnum headerStatus = JsonConvert.DeserializeObject<WorksOrder.StatusEnum>(Intent.GetStringExtra("HeaderStatusKey"));
            // The factory is given the header type and the item type read from the deserialized
            // item.
            var jobItemTypesFactory = new JobItemTypesFactory(jobItem.HeaderType, jobItem.JobItemType);
            var jobItemManualStatusFactory = new JobItemManualStatusFactory();
            var helper = new StockItemAvailabilityHelper(Session);
            // Defaults to false when the extra is absent.
            var he = Intent.GetBooleanExtra("EditJobKey", false);

            return new AppBusinessServices.Workshop.JobCreation.Corporate.JobItem.JobItemController(Session, jobItem,
                jobItemTypesFactory, TestSearchTrigger, headerStatus, jobItemManualStatusFactory, helper, he);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only a successful return from test selection is handled here; a cancelled result or
            // any other request code goes to the base class.
            if (requestCode == TestSelectionRequestCode && resultCode == Result.Ok)
            {
                var serializedTest = data.GetStringExtra("SerializedTestKey ") ?? throw new ArgumentNullException("serializedTest");
                var test = JsonConvert.DeserializeObject<TestCodeSearchResult>(serializedTest);

                // A duplicate only triggers the warning; the test is still passed to AddTest on
                // the next step.
                if (controller.IsTestDuplicate(test))
                {
                    DialogHelper.ShowWarning(this, Resource.String.JobItem, Resource.String.elsaRaAlert);
                }

                controller.AddTest(test);
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // These handlers are detached in OnDestroy, so the controller keeps no reference to a
            // destroyed activity.
            controller.ShowItemOtherDepotQuestion += controller_ShowItemOtherDepotQuestion;
            controller.ShowCheckStockMessage += controller_ShowCheckStockMessage;
            controller.ShowMessage += controller_ShowMessage;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // On a cancel the controller is not told about the pause, because HandleActivityCancel
            // resets it instead.
            if (!this.cancelRequested)
            {
                this.controller.OnActivityPause();
            }
        }

        protected override void OnDestroy()
        {
            // The controller is reset before the base teardown runs, and the handlers are detached
            // only afterwards.
            controller.Reset();
            base.OnDestroy();
            controller.ShowItemOtherDepotQuestion -= controller_ShowItemOtherDepotQuestion;
            controller.ShowCheckStockMessage -= controller_ShowCheckStockMessage;
            controller.ShowMessage -= controller_ShowMessage;
        }

        protected override void HandleActivityCancel()
        {
            this.controller.Reset();
            base.HandleActivityCancel();
        }

        /// <summary>
        /// Triggers test lookup with search text
        /// </summary>
        /// <param name="searchText"></param>
        private void TestSearchTrigger(string searchText)
        {
            var intent = new Intent(this, typeof(TestSelectionActivity));
            intent.PutExtra("SearchText", searchText);
            StartActivityForResult(intent, TestSelectionRequestCode);
        }

        protected override void SetUpFragmentList()
        {
            base.SetUpFragmentList();
            this.fragments.Add(new FragmentDetails() { LabelId = Resource.String.JobItem, FragmentType = typeof(JobItemFragment) });
            // The Tests tab depends on the item type. For example, an item of type Unknown gets
            // only Job Item and Parts, plus Final Inspection when that system option is on.
            if (this.controller.GetJobItemType() != WorksOrderItem.TypeEnum.Unknown)
            {
                this.fragments.Add(new FragmentDetails() { LabelId = Resource.String.Tests, FragmentType = typeof(JobItemTestFragment) });
            }
            this.fragments.Add(new FragmentDetails() { LabelId = Resource.String.Parts, FragmentType = typeof(JobItemPartsFragment) });
            if (Session.MobileSystemOptions.FinalInspection)
            {
                this.fragments.Add(new FragmentDetails() { LabelId = Resource.String.FinalInspection, FragmentType = typeof(JobItemFinalInspectionFragment) });
            }
        }

        void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            // The dialog is posted to the UI thread because the controller may raise this event
            // from another thread.
            this.RunOnUiThread(() =>
            {
                var alertText = Resources.GetString(Resource.String.JobItemWarningCheckStock);
                DialogHelper.ShowMessage(this, alertText, e);
            });
        }

        void controller_ShowItemOtherDepotQuestion(object sender, ItemOtherDepotContinueQuestionEventArgs e)
        {
            // FromSave chooses the dialog id, so a later Yes resumes either the type change or the
            // save.
            if (e.FromSave)
            {
                DialogHelper.ShowYesNoFragment(this, e.Title, e.Message, DialogIdItemOtherDepotSave);
            }
            else
            {
                DialogHelper.ShowYesNoFragment(this, e.Title, e.Message, DialogIdItemOtherDepot);
            }
        }

        public void HandleQuestionDialogYes(int dialogId)
        {
            if (dialogId == DialogIdItemOtherDepot)
            {
                controller.RaiseRunProcessTypeIndexChange(true); //raise notify type index changed that will run "else" clause and continue as expected
            }
            else if (dialogId == DialogIdItemOtherDepotSave)
            {
                // Yes to the question asked during save tells the controller to run the save
                // again.
                controller.RaiseReRunSave(true);
            }
        }

        public void HandleQuestionDialogNo(int dialogId)
        {
            // No to the type-change question sets TypeOverride first, then restores the previous
            // type index; No to the save question does nothing.
            if (dialogId == DialogIdItemOtherDepot)
            {
                controller.TypeOverride = true;
                controller.TypeIndex = controller.LastTypeIndex;
            }
        }

        void controller_ShowCheckStockMessage(object sender, ValidationErrorEventArgs e)
        {
            var enumHelper = new WorkshopAddItemEnumToStringHelper(this, controller.JobHeaderType);

            // The item number fills the first placeholder, and the VirtualStatus option decides
            // whether the status or the virtual status fills the second.
            string message = !Session.SystemOptions.VirtualStatus ?
                string.Format(enumHelper.GetStringFromEnum(e.MessageEnum), e.ItemNo, e.StatusString)
                : string.Format(enumHelper.GetStringFromEnum(e.MessageEnum), e.ItemNo, e.VStatusString);

            // The title depends on whether the check came from a save.
            string title = !e.FromSave ? Resources.GetString(Resource.String.JobItemWarningCheckStock) : Resources.GetString(Resource.String.JobItemWarningCheckStockTitle);
            
            this.RunOnUiThread(() =>
            {
                // Closing the dialog with OK resets the controller.
                DialogHelper.ShowOK(this, title, message, (x, y) => controller.Reset());
            });
        }
    }
}
