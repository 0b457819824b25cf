/*
 * Exposes the list of added items, lets one entry be cancelled, and signals form state changes.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IAddedItemsListController
    {
        event EventHandler FormStateChanged;
        List<AddedItem> AddedItems { get; }
        void CancelAddedItem(AddedItem item);
    }
}
