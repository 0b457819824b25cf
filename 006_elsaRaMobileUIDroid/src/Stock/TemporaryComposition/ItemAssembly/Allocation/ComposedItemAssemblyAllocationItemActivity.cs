/*
 * Hosts the composed-item assembly allocation screen for a single item. FragmentTag and
 * FragmentConstructor supply the item fragment. The controller is built from the session and a
 * group string read from the launching intent under SerializedGroupKey.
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
    class ComposedItemAssemblyAllocationItemActivity : ComposedItemAssemblyAllocationBaseActivity
    {
        protected override string FragmentTag => nameof(ComposedItemAssemblyAllocationItemFragment);

        protected override Func<Fragment> FragmentConstructor => () => new ComposedItemAssemblyAllocationItemFragment();

        protected override ComposedItemAssemblyAllocationBaseController BuildNewController()
        {
            // A missing extra throws right away, so this activity must be started with that key
            // set.
            var group = this.Intent.GetStringExtra(SerializedGroupKey) ?? throw new NullReferenceException("groupCode");
            
            return new ComposedItemAssemblyAllocationItemController(Session, group);
        }
    }
}
