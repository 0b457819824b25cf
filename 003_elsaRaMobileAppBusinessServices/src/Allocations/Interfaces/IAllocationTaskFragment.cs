/*
 * Allocates a stock item and quantity to a prep list group.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    public interface IAllocationTaskFragment
    {
        void Allocate(StockItem item, double quantity, ContractPrepListItem group);
    }
}
