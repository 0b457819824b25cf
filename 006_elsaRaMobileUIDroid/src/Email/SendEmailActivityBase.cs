/*
 * Base activity for the email-sending screens. Each subclass supplies BuildNewController, and this
 * class adds a SendEmailFragment, a task fragment named "SendEmailTaskFragment" and the exit flow.
 * Back presses and the controller's SkipRequested event both go to ProcessExit. ProcessExit
 * returns at once for licences that cannot skip emailing; otherwise it shows a confirmation
 * dialog, and a Yes answer calls Abandon. OnCreate copies the Intent's InspectionKey flag onto the
 * controller, and Abandon later uses that flag to decide whether to open MenuActivity before
 * finishing.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using elsaRa.Mobile.UI.Droid.Support.Dialogs;

using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using elsaRa.Mobile.Core.Email;
using elsaRa.Mobile.Interfaces;
using elsaRa.Mobile.UI.Droid.App.Menu;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Email
{
    [Activity(Label = "@string/SendEmail", WindowSoftInputMode=SoftInput.AdjustPan)]
    abstract class SendEmailActivityBase : TypedActivityBase<SendEmailController>, QuestionDialogFragment.IQuestionDialogListener
    {
        /// <summary>
        /// These are the Intent extra names shared by the subclasses. Their BuildNewController
        /// methods read Address1Key and HideSystemAddress, and OnCreate here reads InspectionKey.
        /// </summary>
        public const string Address1Key = "Address1";
        public const string Reference1Key = "Reference1";
        public const string Reference2Key = "Reference2";
        public const string NotesKey = "Notes";
        public const string HideSystemAddress = "HideSystemAddress";
        public const string InspectionKey = "InspectionKey";

        protected const string SendEmailFragmentTag = "SendEmail";


        /// <summary>
        /// This id is passed to the confirmation dialog and checked in HandleQuestionDialogYes. A
        /// Yes from a dialog with any other id is ignored.
        /// </summary>
        const int AbandonDialogId = 1;

        #region IQuestionDialogListener Implementation
        public void HandleQuestionDialogYes(int dialogId)
        {
            if (dialogId == AbandonDialogId)
            {
                Abandon();
            }
        }

        /// <summary>
        /// Answering No leaves the user on the email screen with nothing changed.
        /// </summary>
        public void HandleQuestionDialogNo(int dialogId)
        {
        }
        #endregion IQuestionDialogListener Implementation

        /// <summary>
        /// Back goes through the same confirmation path as a skip request instead of closing the
        /// activity directly.
        /// </summary>
        public override void OnBackPressed()
        {
            ProcessExit();
        }
        #region OnCreate

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When the session's options turn email reports off, Finish is requested. Finish does
            // not end this method, so the controller setup below still runs.
            if (!Session.MobileSystemOptions.EmailReports)
            {
                Finish();
            }

            // The controller is used straight after base.OnCreate, so it must be set by then. A
            // missing InspectionKey extra reads as false.
            controller.FromInspection = Intent.GetBooleanExtra(InspectionKey, false);
            controller.SkipRequested += controller_SkipRequested;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // This removes the handler that ties the controller's event to this activity. The null
            // check covers a destroy that happens while no controller is set.
            if (controller != null)
            {
                controller.SkipRequested -= controller_SkipRequested;
            }
        }

        void controller_SkipRequested(object sender, EventArgs e)
        {
            ProcessExit();
        }

        protected override ActivityBaseClasses.TypedTaskFragment<SendEmailController> GetTaskFragment()
        {
            // Gets the task fragment under the fixed tag "SendEmailTaskFragment" and gives it the
            // same Name, so every subclass uses one tag.
            var fragment = Support.TaskFragment.GetFragment<TypedTaskFragment<SendEmailController>>(FragmentManager, "SendEmailTaskFragment");
            fragment.Name = "SendEmailTaskFragment";
            return fragment;
        }

        protected override void SetupFragment()
        {
            BuildFragment(SendEmailFragmentTag, () => new SendEmailFragment());
        }

        protected override void ProcessExit()
        {
            //if they can't skip emailing, just bail out
            if (Session.Userlicence.CannotSkipEmailing)
            {
                return;
            }

            // The message resource is a format string, and its placeholder is filled with the
            // localized word for email.
            string message = Resources.GetString(Resource.String.AreYouSureYouWantToStopEmailing);
            message = string.Format(message, Resources.GetString(Resource.String.Email));

            DialogHelper.ShowAreYouSureFragment(this, message, AbandonDialogId);
        }

        protected virtual void Abandon()
        {
            // Coming from an inspection, Abandon starts MenuActivity before finishing; otherwise
            // it only finishes this activity.
            if (controller.FromInspection)
            {
                Intent i = new Intent(this, typeof(MenuActivity));
                StartActivity(i);

                Finish();
            }
            else
            {
                Finish();
            }
        }

        #endregion OnCreate

    }
}
