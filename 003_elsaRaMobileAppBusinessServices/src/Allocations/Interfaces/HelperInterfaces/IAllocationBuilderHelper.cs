using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces
{
    /// <summary>
    /// The stock and service due checks the allocation builder makes before it records an item;
    /// the builder does not deal with depot transfers, so their direction defaults to none.
    /// </summary>
    public interface IAllocationBuilderHelper : IStockItemAvailabilityHelper
    {
        IEnumerable<Models.StockItemServiceDue> GetItemServicesDue(string itemNo, string contNo);
        List<ServiceDueSearchResult> GetItemServicesDueCorp(string itemNo, string contNo, bool fromContract, bool fromSale,
            bool fromDepotTransfer, string groupRecID, ServiceDueEnums.ServiceDueDepotTransferDirection dTDirection = ServiceDueEnums.ServiceDueDepotTransferDirection.Nothing);
    }
}
