/*
 * Task fragment for a HireLoadingController. It inherits auto-allocation, and CommitAllocations
 * runs a CommitAllocationsTask kept in Task.
 */
using Android.App;

using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;

namespace elsaRa.Mobile.UI.Droid.Allocation.TaskFragments
{
    class HirePackingTaskFragment : AutoAllocationTaskFragmentBase<HireLoadingController>
    {
        public const string FragmentTag = "HirePackingTaskFragment";

        public void CommitAllocations()
        {
            Task = new CommitAllocationsTask<HireLoadingController>(this, Controller);
            Task.Execute();
        }
    }
}
