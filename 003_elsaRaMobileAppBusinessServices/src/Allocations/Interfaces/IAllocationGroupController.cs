/*
 * Defines a group allocation controller that adds supplier recall and available-item support to
 * the group controller. It also processes service-due results for a list of items.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IAllocationGroupController : ISupplierRecall, IGroupController, IChattyItemSearch, IValidateAllocation, IHasAvailableItems
    {        
        void ProcessServiceDueResults(ServiceDueEnums.ServiceDueResult result, List<ServiceDueSearchResult> servItems);
    }
}
