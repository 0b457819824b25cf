/*
 * Opens the shared send-email screen for an SO delivery note. It builds an
 * SODeliveryNoteController from the Intent's delivery number, its order number and the base
 * address extra. Exit handling comes from SendEmailActivityBase.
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
    class SODeliveryNoteEmailActivity : SendEmailActivityBase
    {
        /// <summary>
        /// The delivery number must be put as a long extra, and it reads as 0 when it is missing.
        /// The order number reads as null when it is missing. The text "deliveryNumberKey" is the
        /// same as in DeliveryNoteEmailActivity.
        /// </summary>
        public const string deliveryNumberKey = "deliveryNumberKey";
        public const string orderNoKey = "orderNoKey";

        protected override SendEmailController BuildNewController()
        {
            bool hideSystemAddress = Intent.GetBooleanExtra(HideSystemAddress, false);
            string address1 = Intent.GetStringExtra(Address1Key);

            long deliveryNumber = Intent.GetLongExtra(deliveryNumberKey, 0);
            string orderNo = Intent.GetStringExtra(orderNoKey);

            controller = new SODeliveryNoteController(Session, address1, deliveryNumber, orderNo);

            controller.Initialize();
            taskFragment.Controller = controller;

            return controller;
        }

    }
}
