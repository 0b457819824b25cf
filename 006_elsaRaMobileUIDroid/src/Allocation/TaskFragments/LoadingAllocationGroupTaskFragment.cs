/*
 * Allocation task fragment bound to an IGroupController, adding only a tag constant for lookup.
 */
using Android.App;

using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;

namespace elsaRa.Mobile.UI.Droid.Allocation.TaskFragments
{
    class LoadingAllocationGroupTaskFragment : AllocationTaskFragmentBase<IGroupController>
    {
        public const string FragmentTag = "LoadingAllocationGroupTaskFragment";
    }
}
