/*
 * Specializes the shared POD screen for deliveries. It sets the delivery POD type before the base
 * builds the controller and gives the screen its delivery title. After a save it opens the
 * delivery note email screen, filled from the controller's state.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.Core.Email;
using elsaRa.Mobile.UI.Droid.Email;

namespace elsaRa.Mobile.UI.Droid.POD
{
    /// <summary>
    /// Proof of delivery: the Delivery tile, and delivery steps of a journey.
    /// </summary>
    [Activity(Label = "@string/epod_ProofOfDelivery", WindowSoftInputMode = SoftInput.StateHidden)]
    internal class Delivery : PODBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Set before base.OnCreate, which builds the controller with it.
            PODType = ProofOfDelType.Delivery;
            base.OnCreate(bundle);
        }

        protected override void SetPodName()
        {
            // This must be set before PODBase.OnCreate uses podName as the title and as the first
            // tab's name.
            podName = Resources.GetString(Resource.String.epod_ProofOfDelivery);
        }

        public override void CreateEmailActivity()
        {
            var intent = new Intent(this, typeof(DeliveryNoteEmailActivity));
            // The addresses go in the order ordered-by, state email, delivery email.
            intent.PutExtra(SendEmailActivityBase.Address1Key, AddressBuilder.BuildAddresses(controller.GetOrdByEmailAddress(), controller.State.Email, controller.GetDelEmailAddress()));
            intent.PutExtra(DeliveryNoteEmailActivity.deliveryNumberKey, controller.State.PODNo);
            intent.PutExtra(DeliveryNoteEmailActivity.contNoKey, controller.State.ContNo);
            StartActivity(intent);
        }
    }
}
