/*
 * Adds auto-allocation to allocation task fragments whose controller implements
 * IExecuteAllAllocations. AutoAllocate stores a new AutoAllocationTask in Task and executes it,
 * and the task's background step calls the controller's AutoAllocate with the item.
 */
using System;

using Android.App;

using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.Sales;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.UI.Droid.Allocation.TaskFragments
{
    class AutoAllocationTaskFragmentBase<TController> : AllocationTaskFragmentBase<TController> where TController : IExecuteAllAllocations
    {
        public void AutoAllocate(StockItem item)
        {
            Task = new AutoAllocationTask(this, item);
            Task.Execute();
        }

        class AutoAllocationTask : AllocationTask
        {
            /// <summary>
            /// Passes 0 and null to the base constructor; the background step uses only the item
            /// and returns true after the call.
            /// </summary>
            public AutoAllocationTask(AllocationTaskFragmentBase<TController> parent, StockItem item)
                : base(parent, item, 0d, null)
            { }

            protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
            {
                parent.Controller.AutoAllocate(item);
                return true;
            }
        }
    }
}
