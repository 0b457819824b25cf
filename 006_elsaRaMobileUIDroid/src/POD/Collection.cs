/*
 * Specializes the shared POD screen for collections. It fixes the POD type before the base screen
 * builds its controller and supplies the collection title. After a save it hands the addresses,
 * POD number and contract number to the collection note email screen.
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
    /// Proof of collection: the Collection tile, and collection steps of a journey.
    /// </summary>
    [Activity(Label = "@string/epod_ProofOfCollection", WindowSoftInputMode = SoftInput.StateHidden)]
    internal class Collection : PODBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Set before base.OnCreate, which builds the controller with it.
            PODType = ProofOfDelType.Collection;
            base.OnCreate(bundle);
        }

        protected override void SetPodName()
        {
            // PODBase.OnCreate reads podName right after this call, for the title and the first
            // tab, so it must be set here.
            podName = Resources.GetString(Resource.String.epod_ProofOfCollection);
        }

        public override void CreateEmailActivity()
        {
            var intent = new Intent(this, typeof(CollectionNoteEmailActivity));
            // The three addresses are passed in this order (ordered-by, state email, delivery
            // email) and combined by AddressBuilder into the one first-address extra.
            intent.PutExtra(SendEmailActivityBase.Address1Key, AddressBuilder.BuildAddresses(controller.GetOrdByEmailAddress(), controller.State.Email, controller.GetDelEmailAddress()));
            intent.PutExtra(CollectionNoteEmailActivity.collectionNumberKey, controller.State.PODNo);
            intent.PutExtra(CollectionNoteEmailActivity.contractNumberKey, controller.State.ContNo);
            StartActivity(intent);
        }
    }
}
