/*
 * Extends stock availability lookups with a check for whether a container number exists for an
 * item.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces
{
    public interface IAllocationContainerSearchHelper : IStockItemAvailabilityHelper
    {
        bool DoesContainerExist(string contNo, string itemNo);
    }
}
