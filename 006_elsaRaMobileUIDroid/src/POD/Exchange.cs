/*
 * Specializes the shared POD screen for exchanges. It sets the exchange POD type before the base
 * screen exists and gives the screen its title. After a save it opens the exchange note email
 * screen with the POD's numbers.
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
    /// Proof of an exchange: the Exchange tile.
    /// </summary>
    [Activity(Label = "@string/Exchange", WindowSoftInputMode = SoftInput.StateHidden)]
    internal class Exchange : PODBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Set before base.OnCreate, which builds the controller with it.
            PODType = ProofOfDelType.Exchange;
            base.OnCreate(bundle);
        }

        protected override void SetPodName()
        {
            // PODBase reads podName straight after this call, so it cannot be left unset.
            podName = Resources.GetString(Resource.String.Exchange);
        }

        public override void CreateEmailActivity()
        {
            var intent = new Intent(this, typeof(ExchangeNoteEmailActivity));
            intent.PutExtra(SendEmailActivityBase.Address1Key, AddressBuilder.BuildAddresses(controller.GetOrdByEmailAddress(), controller.State.Email, controller.GetDelEmailAddress()));
            // The POD number travels under the exchange email screen's offHireNumberKey extra.
            intent.PutExtra(ExchangeNoteEmailActivity.offHireNumberKey, controller.State.PODNo);
            intent.PutExtra(ExchangeNoteEmailActivity.contNoKey, controller.State.ContNo);
            StartActivity(intent);
        }
    }
}
