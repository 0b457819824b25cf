/*
 * Pairs a stock item with its contract prep list group. If both are null, ArgumentNullException
 * names item, because item is checked first.
 */
using elsaRa.Mobile.CommonData.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class OpenNonUniqueQuantitiesEventArgs : EventArgs
    {
        public OpenNonUniqueQuantitiesEventArgs(StockItem item, ContractPrepListItem group)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
            Group = group ?? throw new ArgumentNullException(nameof(group));
        }

        public StockItem Item { get; set; }
        public ContractPrepListItem Group { get; set; }
    }
}
