/*
 * Runs a checklist test screen. It builds a PODChecklistsController from session-specific helpers
 * and shows a Results tab, plus a Signature tab when the controller captures a signature. Each tab
 * fragment receives that same controller when it is created. The controller drives the screen
 * through events: a photo request opens the gallery for one result line, a form-state change
 * updates the title, and messages appear in a dialog on the UI thread. On completion, the result
 * identifiers are taken from the state before the controller is reset; the screen may then open an
 * email screen, and finally it finishes with those values.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.ServiceModule;
using elsaRa.Mobile.AppBusinessServices.ServiceModule.PODChecklists;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.Helpers.TestHelpers;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.ServiceModule.PODChecklists
{
    [Activity(Label = "@string/Checklist", WindowSoftInputMode = SoftInput.AdjustPan)]
    internal class PODChecklistActivity : TestActivity
    {
        /// <summary>
        /// Only the two tab fragment types receive the controller; a fragment of any other type is
        /// passed through untouched.
        /// </summary>
        public override void InitializeFragment(Fragment fragment)
        {
            if (fragment is PODChecklistResultsFragment)
            {
                ((PODChecklistResultsFragment)fragment).Init(controller);
            }
            else if (fragment is TestSignatureFragment)
            {
                ((TestSignatureFragment)fragment).Init(controller);
            }
        }

        /// <summary>
        /// Dialog ids 1 and 2 behave the same way: both reset the controller and close the
        /// activity. Any other id is ignored.
        /// </summary>
        public override void HandleQuestionDialogYes(int dialogId)
        {
            switch (dialogId)
            {
                case 1:
                    controller.Reset();
                    Finish();
                    break;
                case 2:
                    controller.Reset();
                    Finish();
                    break;
            }
        }

        /// <summary>
        /// CompleteActivity is handed to the controller as its completion callback. The same
        /// controller instance is then assigned to the task fragment, so the fragments and the task
        /// fragment all share it.
        /// </summary>
        protected override void GetController()
        {
            TestHelperBase testHelper = TestHelperBase.GetProductSpecificInstance(Session);
            ItemHelper itemHelper = ItemHelper.GetProductSpecificInstance(Session);
            elsaRa.Mobile.Core.ServiceModule.TestTextManager testTextManager = new elsaRa.Mobile.Core.ServiceModule.TestTextManager(Session);
            elsaRa.Mobile.Core.Helpers.ServiceHelper serviceHelper = new elsaRa.Mobile.Core.Helpers.ServiceHelper(Session);
            controller = new PODChecklistsController(Session, new Support.ImageLoader(Session, this), testHelper, itemHelper, serviceHelper, testTextManager, CompleteActivity);
            taskFragment.Controller = controller;
        }

        /// <summary>
        /// The subscription relies on controller being non-null once base.OnCreate has returned.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            controller.ShowPhotoActivity += controller_ShowPhotoActivity;
        }

        /// <summary>
        /// Detaching the handler stops the controller from calling back into a destroyed activity.
        /// The null check covers a destroy that happens before any controller was built.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.ShowPhotoActivity -= controller_ShowPhotoActivity;
            }
        }

        /// <summary>
        /// Factory used by the tab manager. It creates a fresh fragment for each known tag and
        /// returns null for any other tag.
        /// </summary>
        protected override Fragment GetFragment(string tag)
        {
            Fragment result = null;
            switch (tag)
            {
                case PODChecklistResultsFragment.FragmentTag:
                    return new PODChecklistResultsFragment();
                case "OffHireSignatureFragment":
                    return new TestSignatureFragment();
            }
            return result;
        }

        /// <summary>
        /// GetFragment is passed as the factory, so these tags must match the cases there. When
        /// CaptureSignature is false, only the Results tab exists.
        /// </summary>
        protected override void SetupTabs()
        {
            tabManager = new TabManager(this, GetFragment, 1);
            tabManager.AddFragment(Resource.String.Results, PODChecklistResultsFragment.FragmentTag);
            if (controller.CaptureSignature)
            {
                tabManager.AddFragment(Resource.String.Signature, "OffHireSignatureFragment");
            }
        }

        /// <summary>
        /// The item number, link id, mobile record id and pass flag are copied out before Reset, so
        /// the values passed on come from the finished test. passed is true only when OverallResult
        /// is Pass. The email screen opens only when a signature was captured and the EmailReports
        /// option is on, and it is keyed by the mobile record id.
        /// </summary>
        public override void CompleteActivity(bool partialSave)
        {
            string itemCode = controller.State.ItemNo;
            string conditionId = controller.State.LinkRecId;
            string tabletId = controller.State.MobileRecid;
            bool passed = controller.State.OverallResult == TestFormState.OverallResultEnum.Pass;
            controller.Reset();
            if (controller.CaptureSignature && Session.MobileSystemOptions.EmailReports)
            {
                CreateEmailActivity(tabletId);
            }
            FinishActivity(itemCode, conditionId, tabletId, passed, partialSave);
        }

        void controller_ShowPhotoActivity(object sender, TestResultLine e)
        {
            ShowPhotoActivity(e);
        }

        /// <summary>
        /// The dialog is built inside RunOnUiThread and uses the ServiceError string as its title.
        /// </summary>
        protected override void controller_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            RunOnUiThread(() =>
            {
                string title = Resources.GetString(Resource.String.ServiceError);
                DialogHelper.ShowMessage(this, title, e);
            });
        }

        /// <summary>
        /// Opens the gallery with the current title and the result line's Key as ParentKey, so the
        /// photos shown belong to that line.
        /// </summary>
        private void ShowPhotoActivity(TestResultLine resultLine)
        {
            Intent intent = new Intent(this, typeof(PhotoCapture.GalleryActivity));
            intent.PutExtra("Title", Title);
            intent.PutExtra("ParentKey", resultLine.Key);
            StartActivity(intent);
        }

        /// <summary>
        /// The base handling runs first. The title changes only when the state holds a test
        /// definition; otherwise the existing title stays.
        /// </summary>
        protected override void controller_FormStateChanged(object sender, System.EventArgs e)
        {
            base.controller_FormStateChanged(sender, e);

            RunOnUiThread(() =>
            {
                if (controller.State.TestDefinition != null)
                {
                    Title = controller.State.TestDefinition.Title;
                }
            });
        }
    }
}
