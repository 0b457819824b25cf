/*
 * Accepts a batch of added items for allocation in a single call.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IAllocationAddNewItemsController
    {
        void AddNewItems(List<AddedItem> newItems);
    }
}
