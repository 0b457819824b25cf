using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    /// <summary>
    /// Allocates items to groups, with optional overrides for shortage and service due checks.
    /// </summary>
    public interface IExecuteAllocations
    {
        /// <summary>
        /// Allocate item to specific group or automatically to first available group with item shortage
        /// </summary>
        /// <param name="group">Target group null if automatic</param>
        /// <param name="item">Stock item to allocate</param>
        /// <param name="quantity">Quantity to use</param>
        /// <param name="overrideShortage">Indicator override item shortage</param>
        /// <param name="overrideServiceDue">Indicator to override service warning</param>
        /// <param name="servicesOverridden">Services overridden</param>
        /// <returns>True is allocation was successful, else false</returns>
        bool Allocate(ContractPrepListItem group, StockItem item, double quantity,
            bool overrideShortage, bool overrideServiceDue = false, string servicesOverridden = "");
    }
}
