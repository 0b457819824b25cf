/*
 * Shows the send-email screen for a collection note. It reads the first address, journey number,
 * OHRNo, contract number and mobile record id from the launching Intent's extras and builds a
 * JMCollectionNoteController from them. That controller is initialized, stored on the task
 * fragment and returned. The screen is filled by JMCollectionNoteEmailFragment.
 */
using Android.App;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.Core.Email;
using Xamarin.Essentials;
using Android.Content;
using elsaRa.Mobile.Core;

namespace elsaRa.Mobile.UI.Droid.Email.JMCollectionNote
{
    [Activity(Label = "@string/SendEmail", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize)]
    class JMCollectionNoteEmailActivity : SendEmailActivityBase
    {
        /// <summary>
        /// Extra keys the launching code must use when putting these values on the Intent; a
        /// missing extra arrives here as null.
        /// </summary>
        public const string JourneyNumberKey = "JourneyNumberKey";
        public const string OHRNoKey = "OHRNoKey";
        public const string ContNoKey = "ContNoKey";
        public const string mobileRecIdKey = "mobileRecIdKey";

        protected override SendEmailController BuildNewController()
        {
            var hideSystemAddress = Intent.GetBooleanExtra(HideSystemAddress, false);
            var address1 = Intent.GetStringExtra(Address1Key);
            var journeyNumber = Intent.GetStringExtra(JourneyNumberKey);
            var ohrNo = Intent.GetStringExtra(OHRNoKey);
            var contNo = Intent.GetStringExtra(ContNoKey);
            var mobileRecId = Intent.GetStringExtra(mobileRecIdKey);

            // The result is kept in the inherited controller field as well as returned, so
            // fragments reach the same instance.
            controller = new JMCollectionNoteController(Session,address1, journeyNumber, ohrNo, contNo, mobileRecId);

            controller.Initialize();

            taskFragment.Controller = controller;

            return controller;
        }

        protected override void SetupFragment()
        {
            BuildFragment(SendEmailFragmentTag, () => new JMCollectionNoteEmailFragment());
        }

    }
}
