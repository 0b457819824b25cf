/*
 * Extends the base searcher's callbacks with the allocation events raised by
 * AllocationsItemSearcher for advanced search, supplier recalls and the outcome of a search that
 * skips recall checks.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Searcher;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers
{
    public class RaiseEventDelegates : AllocationsItemSearcherBase.RaiseEventDelegatesBase
    {
        /// <summary>
        /// Receives the search text and the group type, which is Combined when no group is set.
        /// </summary>
        public Action<string, ElsaRaGroupType> RaiseShowAdvancedSearchForItems { get; set; }
        public Action<SupplierRecallsFoundEventArgs> RaiseSupplierRecallsFound { get; set; }

        public Action<ItemSearchEventArgs> RaiseItemSearchCompleted { get; set; }
        public Action<ItemSearchEventArgs> RaiseItemCannotBeAllocatedToThisGroup { get; set; }
        public Action<ItemSearchEventArgs> RaiseNonUniqueItemCannotBeUsedToIdentifyComposedItem { get; set; }
    }
}
