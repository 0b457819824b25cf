using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces
{
    /// <summary>
    /// Exposes the lines that have already been allocated.
    /// </summary>
    public interface IHasDetailItems
    {
        /// <summary>
        /// List of prepList detail items (items that has been allocated)
        /// </summary>
        List<ContractPrepListItem> DetailItems { get; }
    }
}
