/*
 * Event data for an auto-allocation check. It carries the check's result together with the stock
 * item and the group it was tried against. All three properties can be set after construction.
 */
using System;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation
{
    public class AutoAllocationValidationEventArgs : EventArgs
    {
        public AutoAllocationValidationEventArgs(AutoAllocationResult result, StockItemSearchResult item, DepotTransferItem group)
        {
            Result = result;
            Item = item;
            Group = group;
        }
        public AutoAllocationResult Result { get; set; }
        public StockItemSearchResult Item { get; set; }
        public DepotTransferItem Group { get; set; }
    }
}
