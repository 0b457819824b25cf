/*
 * Carries the item number whose requested removal quantity exceeds what the contract lines hold.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Deallocation
{
    public class QuantityToHighEventArgs : EventArgs
    {
        public QuantityToHighEventArgs(string itemNo)
        {
            ItemNumber = itemNo;
        }

        public string ItemNumber { get; set; }
    }
}
