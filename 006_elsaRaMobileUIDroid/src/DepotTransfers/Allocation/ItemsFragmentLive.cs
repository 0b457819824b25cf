/*
 * Sets the save area's visibility for this items-screen variant. It is hidden when depot-transfer
 * signatures are enabled for a corporate session. Otherwise it is shown only while the transfer
 * has at least one added item.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.UI.Droid.DepotTransfers.Allocation
{
    internal class ItemsFragmentLive : ItemsFragmentBase
    {
        protected override void EnableControls()
        {
            if (Session.MobileSystemOptions.DepotTransferSignatures && Session.IsCorporate)
            {
                laySave.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                // With no depot transfer loaded, laySave keeps the visibility it already had.
                if (controller.State.DepotTransfer != null)
                {
                    if (controller.State.DepotTransfer.AddedItems != null && controller.State.DepotTransfer.AddedItems.Count > 0)
                    {
                        laySave.Visibility = Android.Views.ViewStates.Visible;
                    }
                    else
                    {
                        laySave.Visibility = Android.Views.ViewStates.Gone;
                    }
                }
            }
        }
    }
}
