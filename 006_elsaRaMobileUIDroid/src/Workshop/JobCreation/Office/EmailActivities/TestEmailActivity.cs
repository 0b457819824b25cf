/*
 * Email activity for a test certificate raised during job creation. It takes the controller built
 * by its base, marks the email transaction as delayed, and keys its serialized data by the parent
 * record id. The starting intent must carry that id under ParentRecIdKey.
 */
using Android.App;
using Android.Views;
using elsaRa.Mobile.Core.Email;
using elsaRa.Mobile.UI.Droid.Email;

namespace elsaRa.Mobile.UI.Droid.Workshop.JobCreation.Office.EmailActivities
{
    [Activity(Label = "@string/SendEmail", WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class TestEmailActivity : TestCertEmailActivity
    {
        public const string ParentRecIdKey = "ParentRecIdKey";

        protected override SendEmailController BuildNewController()
        {
            // The value returned by the base is discarded. The inherited controller field is
            // configured and returned instead.
            base.BuildNewController();

            var parentRecIdKey = Intent.GetStringExtra(ParentRecIdKey) ?? throw new System.NullReferenceException("parentRecIdKey");

            controller.DelayEmailTransaction = true;
            controller.SerializedDataKey = parentRecIdKey;
            return controller;
        }
    }
}
