/*
 * Delivery variant of the proof-of-delivery journey screen: it sets the POD type to Delivery
 * before the base setup runs, and takes the journey's display name from string resources.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;

namespace elsaRa.Mobile.UI.Droid.POD
{
    [Activity(WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    class JourneyDelivery : PODJourneyBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            PODType = ProofOfDelType.Delivery;
            base.OnCreate(bundle);
        }

        protected override void SetPodName()
        {
            podName = Resources.GetString(Resource.String.PODJourney);
        }
    }
}
