/*
 * Pairs a stock item with its contract prep list group. The constructor throws
 * ArgumentNullException naming whichever argument is null, checking item first.
 */
using elsaRa.Mobile.CommonData.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class OpenMeteredItemScreenEventArgs : EventArgs
    {
        public OpenMeteredItemScreenEventArgs(StockItem item, ContractPrepListItem group)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
            Group = group ?? throw new ArgumentNullException(nameof(group));
        }

        public StockItem Item { get; set; }
        public ContractPrepListItem Group { get; set; }
    }
}
