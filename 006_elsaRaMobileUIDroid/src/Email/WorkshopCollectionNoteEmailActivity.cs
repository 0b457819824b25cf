/*
 * Opens the shared send-email screen for a workshop collection note. It reads a journey number, a
 * collection number, a WOP job number and a mobile action record id from the Intent, plus the base
 * address extra, and builds a WorkshopCollectionNoteController. The controller is initialized and
 * given to the task fragment before it is returned. Exit handling comes from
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
    class WorkshopCollectionNoteEmailActivity : SendEmailActivityBase
    {
        /// <summary>
        /// The journey number here is read as a string, not as the long used in the JM activities,
        /// so the caller must put it as a string. The collection number is a long that defaults to
        /// 0.
        /// </summary>
        public const string journeyNumberKey = "journeyNumberKey";
        public const string collectionNumberKey = "collectionNumberKey";
        public const string WOPJobNoKey = "WOPJobNoKey";
        public const string mobileActionRecIdKey = "mobileActionRecIdKey";

        protected override SendEmailController BuildNewController()
        {
            bool hideSystemAddress = Intent.GetBooleanExtra(HideSystemAddress, false);
            string address1 = Intent.GetStringExtra(Address1Key);

            string journeyNumber = Intent.GetStringExtra(journeyNumberKey);
            long collectionNumber = Intent.GetLongExtra(collectionNumberKey, 0);
            string WOPJobNo = Intent.GetStringExtra(WOPJobNoKey);
            string mobileActionRecId = Intent.GetStringExtra(mobileActionRecIdKey);

            controller = new WorkshopCollectionNoteController(Session, address1, journeyNumber, collectionNumber, WOPJobNo, mobileActionRecId);

            controller.Initialize();
            taskFragment.Controller = controller;

            return controller;
        }
    }
}
