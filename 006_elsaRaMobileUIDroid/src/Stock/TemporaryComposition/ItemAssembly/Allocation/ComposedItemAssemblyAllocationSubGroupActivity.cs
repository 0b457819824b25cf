/*
 * Hosts the composed-item assembly allocation screen with the general allocation fragment instead
 * of the item variant. It overrides only the fragment tag and constructor, so controller creation
 * is inherited from the base activity.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition.Allocation;

namespace elsaRa.Mobile.UI.Droid.Stock.TemporaryComposition.ItemAssembly.Allocation
{
    [Activity(Label = "@string/ComposedItemAssembly", WindowSoftInputMode = (SoftInput.StateHidden | SoftInput.AdjustPan))]
    class ComposedItemAssemblyAllocationSubGroupActivity : ComposedItemAssemblyAllocationBaseActivity
    {
        /// <summary>
        /// The tag is the general fragment's class name, so it differs from the tag used by the
        /// item activity.
        /// </summary>
        protected override string FragmentTag => nameof(ComposedItemAssemblyAllocationFragment);

        protected override Func<Fragment> FragmentConstructor => () => new ComposedItemAssemblyAllocationFragment();
    }
}
