/*
 * Manual delivery screen: sets PODType to ManualDelivery before base creation runs, and titles the
 * header tab with the proof-of-delivery string.
 */
using Android.App;
using Android.OS;
using Android.Views;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.UI.Droid.POD.Manual_Tile
{
    [Activity(WindowSoftInputMode = SoftInput.StateAlwaysHidden)]
    internal class ManualJourneyDelivery : ManualJourneyBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            this.PODType = ProofOfDel.ProofOfDelType.ManualDelivery;
            base.OnCreate(bundle);
        }

        protected override void SetPodName()
        {
            this.podName = this.Resources.GetString(Resource.String.epod_ProofOfDelivery);
        }
    }
}
