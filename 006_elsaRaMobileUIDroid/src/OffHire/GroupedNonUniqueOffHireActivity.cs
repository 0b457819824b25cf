/*
 * Off-hire item screen that takes the item key and an on-site quantity from its launch intent,
 * loads that item into the controller, and closes itself if the load fails.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;

using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.OHR;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Android.Content;

namespace elsaRa.Mobile.UI.Droid.OffHire
{
    [Activity(Label = "@string/OffHire", WindowSoftInputMode = SoftInput.AdjustPan)]
    class GroupedNonUniqueOffHireActivity : OffhireItemActivity
    {
        public const string OnSiteQtyKey = nameof(OnSiteQtyKey);

        protected override void CheckIntent()
        {
            string itemKey = Intent.GetStringExtra(OffhireItemActivity.ItemKeyKey);
            // Without a key there is nothing to load, and the on-site quantity is left unchanged.
            if (itemKey == null)
            {
                return;
            }

            // Removing the key makes any later CheckIntent on the same intent return early instead
            // of loading the item again.
            Intent.RemoveExtra(OffhireItemActivity.ItemKeyKey);

            RunOnUiThread(() =>
            {
                if (!Controller.LoadItem(itemKey))
                {
                    Finish();
                }
            });

            // The quantity defaults to 0 when the caller supplied none.
            double onSiteQty = Intent.GetDoubleExtra(OnSiteQtyKey, 0);
            Controller.State.Item.QuantityOnSite = onSiteQty;
        }
    }
}
