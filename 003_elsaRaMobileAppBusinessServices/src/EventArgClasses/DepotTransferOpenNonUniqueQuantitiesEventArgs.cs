/*
 * Pairs a stock item search result with its depot transfer group. The constructor throws
 * ArgumentNullException if either is null, checking item first. The public setters have no such
 * check.
 */
using elsaRa.Mobile.CommonData.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class DepotTransferOpenNonUniqueQuantitiesEventArgs
    {
        public DepotTransferOpenNonUniqueQuantitiesEventArgs(StockItemSearchResult item, DepotTransferItem group)
        {
            this.Item = item ?? throw new ArgumentNullException(nameof(item));
            this.Group = group ?? throw new ArgumentNullException(nameof(group));
        }

        public StockItemSearchResult Item { get; set; }
        public DepotTransferItem Group { get; set; }
    }
}
