/*
 * Event data carrying the single depot transfer item that was updated.
 */
using System;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation
{
    public class DepotTransferAllocationItemUpdatedEventArgs : EventArgs
    {
        public DepotTransferItem Item { get; set; }
    }
}
