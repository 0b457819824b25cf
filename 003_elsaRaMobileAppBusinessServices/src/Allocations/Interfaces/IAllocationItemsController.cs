/*
 * Defines the controller for the allocation item lists. It reports item updates, search results,
 * and requests to open the non-unique quantity or metered item screens. It also exposes packing
 * mode, live allocation mode and contract load state.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IAllocationItemsController : IChattyItemSearch, IItemsList
    {
        event EventHandler<ItemUpdatedEventArgs> ItemUpdated;
        event EventHandler<ItemSearchEventArgs> ItemSearchCompleted;
        event EventHandler<OpenNonUniqueQuantitiesEventArgs> OpenNonUniqueQuantities;
        event EventHandler<OpenMeteredItemScreenEventArgs> OpenMeteredItemScreen;
        event EventHandler ContainerChanged;

        bool GetPackingModeFlag { get; }

        bool GetLiveAllocationsMode { get; }
        bool ContractLoaded { get; }

        /// <summary>
        /// Sets the group used by later item operations.
        /// </summary>
        void SetSelectedGroup(ContractPrepListItem group);

        /// <summary>
        /// Cancel any allocations for specified group, typically done when leaving output screen
        /// </summary>
        void CancelAllocations(ContractPrepListItem group);

        /// <summary>
        /// Commits allocations, as opposed to CancelAllocations, which discards them for one group.
        /// </summary>
        void CommitAllocations();

        string GetContainerText();
    }

}
