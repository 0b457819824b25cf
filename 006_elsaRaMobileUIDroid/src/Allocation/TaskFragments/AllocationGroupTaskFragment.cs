/*
 * Allocation task fragment bound to an IAllocationGroupController, adding only a tag constant for
 * lookup.
 */
using Android.App;

using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Allocation.TaskFragments
{
    class AllocationGroupTaskFragment : AllocationTaskFragmentBase<IAllocationGroupController>
    {
        public const string FragmentTag = "AllocationGroupTaskFragment";
    }
}
