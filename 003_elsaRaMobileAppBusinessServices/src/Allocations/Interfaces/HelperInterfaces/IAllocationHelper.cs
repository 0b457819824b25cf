/*
 * Combines the loader, committer, container-search, builder and service-due helper contracts into
 * one allocation helper. It adds calls for online allocation data, contract retrieval, item
 * availability and removing the mobile picker. Several calls take the same contract number, child
 * contracts, packing mode and push message identifiers.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces
{
    public interface IAllocationHelper : IAllocationsLoaderHelper, IAllocationsCommitterHelper, IAllocationContainerSearchHelper, IAllocationBuilderHelper, IServiceDueHelper
    {
        List<ContractPrepListItem> GetNewAllocationsFromWebService(string contNo, string childContracts, bool packingMode, string pushMessageRecId);
        void GetFilterQuantitiesOnline(ShowFilterEventArgs args, string contNo, string childContracts, bool packingMode, string pushMessageRecId);
        bool RemoveMobilePicker(string contNo);
        Dictionary<int, string> GetAvailableItems(string itemNo, IHasAvailableItems controller);
        Contract GetContractForAllocation(string contNo, string childContracts);
        Contract GetContract(string contNo, bool useOfflineData);
    }
}
