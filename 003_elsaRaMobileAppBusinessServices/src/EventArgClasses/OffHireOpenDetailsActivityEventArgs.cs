/*
 * Carries one contract off-hire item. This constructor accepts null, unlike the one for non-unique
 * quantities.
 */
using elsaRa.Mobile.AppBusinessServices.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class OffHireOpenDetailsActivityEventArgs : EventArgs
    {
        public OffHireOpenDetailsActivityEventArgs(ContractOffHireItem item)
        {
            Item = item;
        }

        public ContractOffHireItem Item { get; set; }
    }
}
