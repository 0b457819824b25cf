/*
 * Sets the save area's visibility for this variant: hidden when depot-transfer signatures apply to
 * a corporate session, otherwise always shown, whatever items the transfer holds.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.UI.Droid.DepotTransfers.Allocation
{
    internal class ItemsFragmentStandard : ItemsFragmentBase
    {
        protected override void EnableControls()
        {
            if (Session.MobileSystemOptions.DepotTransferSignatures && Session.IsCorporate)
            {
                laySave.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                laySave.Visibility = Android.Views.ViewStates.Visible;
            }
        }
    }
}
