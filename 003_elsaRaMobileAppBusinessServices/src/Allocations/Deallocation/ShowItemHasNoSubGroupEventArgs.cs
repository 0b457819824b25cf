/*
 * Carries the item number of a contract line found without a sub-group, which fails the
 * deallocation search.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Deallocation
{
    public class ShowItemHasNoSubGroupEventArgs : EventArgs
    {
        public ShowItemHasNoSubGroupEventArgs(string itemNo)
        {
            ItemNumber = itemNo;
        }

        public string ItemNumber { get; set; }
    }
}
