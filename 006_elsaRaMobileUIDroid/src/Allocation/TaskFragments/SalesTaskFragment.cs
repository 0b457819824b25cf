/*
 * Task fragment for a SaleAllocationController. It inherits auto-allocation, and CommitAllocations
 * runs a CommitAllocationsTask kept in Task.
 */
using Android.App;

using elsaRa.Mobile.AppBusinessServices.Allocations.Sales;

namespace elsaRa.Mobile.UI.Droid.Allocation.TaskFragments
{
    class SalesTaskFragment : AutoAllocationTaskFragmentBase<SaleAllocationController>
    {
        public const string FragmentTag = "SalesTaskFragment";
        public void CommitAllocations()
        {
            Task = new CommitAllocationsTask<SaleAllocationController>(this, Controller);
            Task.Execute();
        }
    }
}
