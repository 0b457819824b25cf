/*
 * Defines the main allocation controller, which combines the lifecycle, chatty item search,
 * contract search, override and package-group contracts. It reports search outcomes, filter
 * requests, sounds, messages and container changes through events, and offers calls to remove
 * allocated quantities, set or show the filter, and load every allocation item.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Sales;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IAllocationController : ILifecycle, IChattyItemSearch, IContractSearch, IOverride, IPackageGroup
    {
        event EventHandler<ItemSearchEventArgs> ItemUnAllocatable;
        event EventHandler<ItemSearchEventArgs> ItemSearchCompleted;
        event EventHandler<ShowFilterEventArgs> ShowFilter;
        event EventHandler<PlaySoundEventArgs> PlaySound;
        event EventHandler Updated;
        event EventHandler<ShowMessageEventArgs> ShowMessage;
        event EventHandler ContainerChanged;
        event EventHandler<PackageGroupQuestionEventArgs> ShowPackageGroupQuestion;
        /// <summary>
        /// Same event names and argument types that AddItemControllerCorporate raises for
        /// disassembled items and blocked high-value items.
        /// </summary>
        event EventHandler<ItemSearchEventArgs> ItemIsDisassembled;
        event EventHandler<ItemSearchEventArgs> NonUniqueItemCannotIdentifyComposedItem;
        event EventHandler<ItemSearchEventArgs> ItemUnAllocatableHighValueItem;

        /// <summary>
        /// Look for items in currently allocated state and remove quantities.
        /// </summary>
        void RemoveAllocatedItems();
        void SetFilter();

        void GetAllAllocationItems();

        /// <summary>
        /// Raising the event for showing the filter
        /// </summary>
        /// <param name="disableBackControls">Value indcating if back buttons should be disabled</param>
        void RaiseShowFilter(bool disableBackControls);

    }
}
