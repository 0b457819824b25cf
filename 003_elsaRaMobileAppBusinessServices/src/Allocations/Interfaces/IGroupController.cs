using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    /// <summary>
    /// Controller for allocating items within one contract group.
    /// </summary>
    public interface IGroupController : IChattyItemSearch,  IValidateAllocation, IExecuteAllocations, IHasAvailableItems, IOverride
    {
        event EventHandler ContainerChanged;
        event EventHandler<ItemUpdatedEventArgs> ItemUpdated;
        event EventHandler<ItemSearchEventArgs> ItemSearchCompleted;
        event EventHandler<ShowMessageEventArgs> ShowMessage;
        event EventHandler<ItemSearchEventArgs> ItemUnAllocatable;
        event EventHandler<ItemSearchEventArgs> ItemCannotAllocateToGroup;
        event EventHandler<ItemSearchEventArgs> NonUniqueItemCannotIdentifyComposedItem;
        event EventHandler<ItemSearchEventArgs> ItemIsDisassembled;
        event EventHandler<PlaySoundEventArgs> PlaySound;
        event EventHandler<ItemSearchEventArgs> ItemUnAllocatableHighValueItem;

        /// <summary>
        /// True when the search looks at product groups.
        /// </summary>
        bool ProdGrpSearch { get; set; }
        /// <summary>
        /// The group that allocations go to.
        /// </summary>
        ContractPrepListItem Group { get; set; }

        List<ContractPrepListItem> DetailItems { get; } 

        /// <summary>
        /// Call after the properties above are set.
        /// </summary>
        void Initialize();
        void SaveState();


        /// <summary>
        /// Get a dictionary with Items and there respective availability
        /// </summary>
        /// <param name="itemNo">Item number</param>
        Dictionary<int, string> GetAvailableItems(string itemNo);
        
        
        
        /// <summary>
        /// Cancel allocation and redudce quantity on item (if more than 1). 
        /// Both contno and item has to exist on passed objects.
        /// </summary>
        /// <param name="group">Contract</param>
        /// <param name="item">Item</param>
        void CancelAllocation(ContractPrepListItem group, ContractPrepTranInput item);
    }
}
