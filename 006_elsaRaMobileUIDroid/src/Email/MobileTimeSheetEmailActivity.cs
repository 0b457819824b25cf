/*
 * Opens the shared send-email screen for a mobile timesheet. It builds a MobileTimeSheetController
 * from two string extras and the base address extra.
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
    class MobileTimeSheetEmailActivity : SendEmailActivityBase
    {
        /// <summary>
        /// Both extras are read as strings, so the week start must be put as a string. If the week
        /// start is put as another type, it reads as null rather than being converted. Each extra
        /// reads as null when it is absent.
        /// </summary>
        public const string ciRecIdKey = "ciRecIdKey";
        public const string weekStartKey = "weekStartKey";


        protected override SendEmailController BuildNewController()
        {
            bool hideSystemAddress = Intent.GetBooleanExtra(HideSystemAddress, false);
            string address1 = Intent.GetStringExtra(Address1Key);

            string ciRecId = Intent.GetStringExtra(ciRecIdKey);
            string weekStart = Intent.GetStringExtra(weekStartKey);

            controller = new MobileTimeSheetController(Session, address1, ciRecId, weekStart);

            controller.Initialize();
            taskFragment.Controller = controller;

            return controller;
        }

    }
}
