/*
 * Task fragment for a HireAllocationController. It inherits auto-allocation, and CommitAllocations
 * stores a CommitAllocationsTask for the controller in Task and executes it.
 */
using Android.App;

using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.Support;

namespace elsaRa.Mobile.UI.Droid.Allocation.TaskFragments
{
    class AllocationTaskFragment : AutoAllocationTaskFragmentBase<HireAllocationController>
    {
        public const string FragmentTag = "AllocationTaskFragment";
        public void CommitAllocations()
        {
            Task = new CommitAllocationsTask<HireAllocationController>(this, Controller);
            Task.Execute();
        }
    }
}
