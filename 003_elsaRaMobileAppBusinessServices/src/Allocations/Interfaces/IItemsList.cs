using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    /// <summary>
    /// Adds the lines that still need allocating.
    /// </summary>
    public interface IItemsList : IHasDetailItems
    {
        /// <summary>
        /// List of prepList summary items (items that still needs allocation)
        /// </summary>
        List<ContractPrepListItem> SummaryItems { get; }
    }
}
