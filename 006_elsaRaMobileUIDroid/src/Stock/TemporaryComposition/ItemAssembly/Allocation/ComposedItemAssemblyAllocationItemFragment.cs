/*
 * Variant of the allocation fragment that starts on a fixed item. After the base initialization it
 * searches for the controller's Details.ItemNo and shows that number in serItem.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition.Allocation;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.ItemAssembly.Allocation
{
    class ComposedItemAssemblyAllocationItemFragment : ComposedItemAssemblyAllocationFragment
    {
        public override void Init(ComposedItemAssemblyAllocationBaseController activityController)
        {
            base.Init(activityController);
            // Must come after base.Init, which sets the controller that this line and the next one
            // use.
            controller.SearchForItem(controller.Details.ItemNo, true);
            this.serItem.Text = controller.Details.ItemNo;
        }
    }
}
