/*
 * Opens the shared send-email screen for an off-hire note. It builds an OffHireNoteController from
 * a mobile record id, a contract number and the base address extra, all taken from the Intent.
 * Exit handling comes from SendEmailActivityBase.
 */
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

namespace elsaRa.Mobile.UI.Droid.Email
{
    [Activity(Label = "@string/SendEmail", WindowSoftInputMode = SoftInput.AdjustPan)]
    class OffHireNoteEmailActivity : SendEmailActivityBase
    {
        /// <summary>
        /// Both extras are strings and read as null when they are absent. The text "contNoKey" is
        /// shared with the delivery and exchange note activities.
        /// </summary>
        public const string mobileRecIdKey = "mobileRecIdKey";
        public const string contNoKey = "contNoKey";

        protected override SendEmailController BuildNewController()
        {
            bool hideSystemAddress = Intent.GetBooleanExtra(HideSystemAddress, false);
            string address1 = Intent.GetStringExtra(Address1Key);
            
            string mobileRecId = Intent.GetStringExtra(mobileRecIdKey);
            string contNo = Intent.GetStringExtra(contNoKey);

            controller = new OffHireNoteController(Session, address1, mobileRecId, contNo);

            controller.Initialize();
            taskFragment.Controller = controller;

            return controller;
        }

    }
}
