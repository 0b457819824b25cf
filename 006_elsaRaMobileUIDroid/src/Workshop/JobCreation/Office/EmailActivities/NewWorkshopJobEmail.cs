/*
 * Email activity for a new workshop job. It takes the controller built by the job-sheet email
 * base, switches it to delayed sending, and keys its serialized data by the job record id. The
 * starting intent must supply that id under JobRecIdKey.
 */
using Android.App;
using Android.Views;
using elsaRa.Mobile.Core.Email;
using elsaRa.Mobile.UI.Droid.Email;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.EmailActivities
{
    [Activity(Label = "@string/SendEmail", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class NewWorkshopJobEmail : WrkJobSheetEmailActivity
    {
        public const string JobRecIdKey = "JobRecIdKey";

        protected override SendEmailController BuildNewController()
        {
            base.BuildNewController();

            // Without the id the controller cannot be keyed, so a missing extra throws before the
            // controller is changed or returned.
            var jobRecId = Intent.GetStringExtra(JobRecIdKey) ?? throw new System.NullReferenceException("jobRecId");

            controller.DelayEmailTransaction = true;
            controller.SerializedDataKey = jobRecId;
            return controller;
        }
    }
}
