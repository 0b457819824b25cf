/*
 * Opens the shared send-email screen for a collection note. It reads a collection number and a
 * contract number from the launching Intent, along with the base class's address extra, and builds
 * a CollectionNoteController from them. All dialog, back-press and exit handling comes from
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
    class CollectionNoteEmailActivity : SendEmailActivityBase
    {
        /// <summary>
        /// These are the extra names a caller must use when it starts this activity. A missing
        /// collection number reads as 0, and a missing contract number reads as null.
        /// </summary>
        public const string collectionNumberKey = "collectionNumberKey";
        public const string contractNumberKey = "contractNumberKey";

        protected override SendEmailController BuildNewController()
        {
            bool hideSystemAddress = Intent.GetBooleanExtra(HideSystemAddress, false);
            string address1 = Intent.GetStringExtra(Address1Key);

            long collectionNumber = Intent.GetLongExtra(collectionNumberKey, 0);
            string contractNumber = Intent.GetStringExtra(contractNumberKey);

            controller = new CollectionNoteController(Session, address1, collectionNumber, contractNumber);

            // The controller is initialized before the task fragment receives it.
            controller.Initialize();
            taskFragment.Controller = controller;

            return controller;
        }

    }
}
