/*
 * Gives service-due lookups for an item on a contract. The corporate overload adds flags for the
 * source (contract, sale or depot transfer), a group record identifier and a transfer direction.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces
{
    public interface IServiceDueHelper
    {
        IEnumerable<Models.StockItemServiceDue> GetItemServicesDue(string itemNo, string contNo);
        List<ServiceDueSearchResult> GetItemServicesDueCorp(string itemNo, string contNo, bool fromContract, bool fromSale,
            bool fromDepotTransfer, string groupRecID, ServiceDueEnums.ServiceDueDepotTransferDirection dTDirection);
    }
}
