/*
 * Runs the document-selection screen. It builds a DocumentSelectionController from an
 * AttachedDocuments item passed as JSON in the launching intent, and gives that controller to a
 * single DocumentSelectionFragment. When the controller raises ReturnDocuments, the edited
 * document is serialized into the result intent and the activity finishes with Result.Ok. Back and
 * home presses first ask the user to confirm. A yes resets the controller and finishes without
 * setting a result here. Controller state is saved on every pause, and a state change is raised on
 * every resume.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.DocumentSelection;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.UI.Droid.Support;

using Android.Media;
using Newtonsoft.Json;
using Xamarin.Essentials;
using IO = System.IO;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.UI.Droid.Support.QuantityControl;
using elsaRa.Mobile.UI.Droid.Support.Dialogs;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Corporate.DocumentSelection
{
    [Activity(Label = "@string/DocumentSelection")]
    class DocumentSelectionActivity : MVVMSingleFragmentActivityBase<DocumentSelectionController>, QuestionDialogFragment.IQuestionDialogListener
    {
        public const int DocumentSelectionRequestCode = 1;
        /// <summary>
        /// Dialog ids that tell which press raised the abandon question; a yes is handled the same
        /// way for both.
        /// </summary>
        protected const int DialogIdAbandon = 1;
        protected const int DialogIdHome = 2;

        /// <summary>
        /// Intent extra that carries the incoming document as JSON; BuildNewController reads it.
        /// </summary>
        public const string DocumentItemKey = "DocumentItemKey";
        /// <summary>
        /// Result extra that carries the edited document back to the caller as JSON.
        /// </summary>
        public const string DocumentResultKey = "DocumentResultKey";
        private DocumentSelectionFragment documentFragment;

        protected override string FragmentTag
        {
            get { return DocumentSelectionFragment.FragmentTag; }
        }

        protected override Func<Fragment> FragmentConstructor
        {
            get { return () => { return new DocumentSelectionFragment(); }; }
        }

        /// <summary>
        /// Gives the fragment the activity's controller, so the fragment and activity share one
        /// state object; fragments of any other type are ignored.
        /// </summary>
        public void InitializeFragment(Android.App.Fragment fragment)
        {
            if (fragment is DocumentSelectionFragment)
            {
                ((DocumentSelectionFragment)fragment).Init(controller);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The handlers are attached here and removed in OnDestroy, so the controller stops
            // calling into an activity that has been destroyed.
            if (controller != null)
            {
                controller.ReturnDocuments += controller_ReturnDocumentItems;
                controller.FileValidationFail += controller_FileValidationFail;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Raised on each resume so that anything watching the controller sees its current
            // state again once the screen returns to the foreground.
            controller.RaiseStateChanged();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (controller != null)
            {
                controller.ReturnDocuments -= controller_ReturnDocumentItems;
                controller.FileValidationFail -= controller_FileValidationFail;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            controller.SaveState(); // Save the controller state for later use.
        }

        #region Menu and abandon handling

        protected virtual void HandleHomePress()
        {
            ShowAbandonMessage(DialogIdHome);
        }

        public override void OnBackPressed()
        {
            ShowAbandonMessage(DialogIdAbandon);
        }

        protected void ShowAbandonMessage(int dialogId)
        {
            var msg = Resources.GetString(Resource.String.DialogAbandonMessage);
            // The abandon message is a format string; its placeholder is filled with the screen
            // title.
            msg = string.Format(msg, Resources.GetString(Resource.String.DocumentSelection));
            DialogHelper.ShowAreYouSureFragment(this, msg, dialogId);
        }


        #endregion

        /// <summary>
        /// Starts from a blank AttachedDocuments when the extra is missing or whitespace, so the
        /// controller is always built with an item.
        /// </summary>
        protected override DocumentSelectionController BuildNewController()
        {
            var passedValue = Intent.GetStringExtra(DocumentItemKey);
            AttachedDocuments docItem = new AttachedDocuments();
            if (!string.IsNullOrWhiteSpace(passedValue))
            {
                docItem = JsonConvert.DeserializeObject<AttachedDocuments>(passedValue);
            }

            return new DocumentSelectionController(Session, docItem);
        }

        /// <summary>
        /// When WSJDocuments is null the result is still Ok but carries no DocumentResultKey extra,
        /// so callers must check for the extra. The controller is reset only after its state has
        /// been serialized.
        /// </summary>
        public void controller_ReturnDocumentItems(object sender, EventArgs e)
        {
            var resultIntent = new Intent();
            if (controller.State.WSJDocuments!=null)
            {
                var valueOut = JsonConvert.SerializeObject(controller.State.WSJDocuments);
                resultIntent.PutExtra(DocumentResultKey, valueOut);
            }
            SetResult(Result.Ok, resultIntent);
            controller.Reset();
            Finish();
        }

        public void HandleQuestionDialogYes(int dialogId)
        {
            // A yes on either the back-press or the home dialog resets and finishes.
            if (dialogId == DialogIdAbandon || dialogId == DialogIdHome)
            {
                controller.Reset();
                Finish();
            }
        }

        public void HandleQuestionDialogNo(int dialogId)
        {
        }

        /// <summary>
        /// Posting to the UI thread lets this handler show its warning dialog even when the event
        /// is raised on another thread.
        /// </summary>
        public void controller_FileValidationFail(object sender,ContDocFileValidationEventArgs e)
        {
            this.RunOnUiThread(() => {
                var title = Resources.GetString(Resource.String.DocumentSelection);
                var msg = e.FailMessage;
                DialogHelper.ShowWarning(this, title, msg);
            });
        }
    }
}
