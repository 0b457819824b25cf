/*
 * Carries a single whole-number quantity that is read-only after construction.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class QuantityEventArgs : EventArgs
    {
        public int Quantity { get; }

        public QuantityEventArgs(int quantity)
        {
            Quantity = quantity;
        }
    }
}
