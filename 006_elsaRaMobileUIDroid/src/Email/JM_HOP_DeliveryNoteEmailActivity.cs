/*
 * Opens the shared send-email screen for a JM_HOP delivery note. It reads a journey number, a
 * contract number and a mobile action record id from the launching Intent, plus the base address
 * extra, and passes them to a JM_HOP_DeliveryNoteController. The controller is initialized and
 * handed to the task fragment before it is returned. Exit handling comes from
 * SendEmailActivityBase.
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
    class JM_HOP_DeliveryNoteEmailActivity : SendEmailActivityBase
    {
        /// <summary>
        /// The journey number must be put as a long extra, and a missing one reads as 0. The other
        /// two extras are strings and read as null when they are absent.
        /// </summary>
        public const string journeyNumberKey = "journeyNumberKey";
        public const string contractNumberKey = "contractNumberKey";
        public const string mobileActionRecIdKey = "mobileActionRecIdKey";

        protected override SendEmailController BuildNewController()
        {
            bool hideSystemAddress = Intent.GetBooleanExtra(HideSystemAddress, false);
            string address1 = Intent.GetStringExtra(Address1Key);

            long journeyNumber = Intent.GetLongExtra(journeyNumberKey, 0);
            string contractNumber = Intent.GetStringExtra(contractNumberKey);
            string mobileActionRecId = Intent.GetStringExtra(mobileActionRecIdKey);

            controller = new JM_HOP_DeliveryNoteController(Session, address1, journeyNumber, contractNumber, mobileActionRecId);

            controller.Initialize();
            taskFragment.Controller = controller;

            return controller;
        }
    }
}
