using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    /// <summary>
    /// Adds automatic allocation to any group that fits.
    /// </summary>
    public interface IExecuteAllAllocations : IExecuteAllocations
    {
        /// <summary>
        /// Try to allocate item to any available suitable group.
        /// </summary>
        void AutoAllocate(StockItem item);
    }
}
