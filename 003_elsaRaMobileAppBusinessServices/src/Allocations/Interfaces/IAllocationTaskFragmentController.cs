/*
 * Adds project-group allocation mode, item sorting and reset to the item list and auto-allocation
 * contracts.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IAllocationTaskFragmentController : IAllocationItemsController, IExecuteAllAllocations
    {
        bool AllocateByProjectGroup { get; }

        List<ContractPrepListItem> SortItems(List<ContractPrepListItem> items);

        void Reset();
    }
}
