/*
 * Opens the shared send-email screen for a service visit. It reads a route item record id, a
 * contract number and a document number from the launching Intent, plus the base address extra,
 * and builds a ServiceVisitController. The controller is initialized and attached to the task
 * fragment before it is returned. Exit handling comes from SendEmailActivityBase.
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
    class ServiceVisitEmailActivity : SendEmailActivityBase
    {
        /// <summary>
        /// All three extras are strings and read as null when they are absent. The contract key
        /// text is the same as in the collection note and JM activities.
        /// </summary>
        public const string routeItemRecIdKey = "routeItemRecIdKey";
        public const string contractNumberKey = "contractNumberKey";
        public const string documentNumberKey = "documentNumberKey";

        protected override SendEmailController BuildNewController()
        {
            bool hideSystemAddress = Intent.GetBooleanExtra(HideSystemAddress, false);
            string address1 = Intent.GetStringExtra(Address1Key);

            string routeItemRecId = Intent.GetStringExtra(routeItemRecIdKey);
            string contractNumber = Intent.GetStringExtra(contractNumberKey);
            string documentNumber = Intent.GetStringExtra(documentNumberKey);

            controller = new ServiceVisitController(Session, address1, routeItemRecId, contractNumber, documentNumber);

            controller.Initialize();
            taskFragment.Controller = controller;

            return controller;
        }

    }
}
