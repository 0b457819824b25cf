/*
 * Event data holding a prep list group, a stock item and a quantity stored as a double, all set
 * through property initialisers.
 */
using elsaRa.Mobile.CommonData.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    public class OverrideEventArgs : EventArgs
    {
        public ContractPrepListItem Group { get; set; }
        public StockItem Item { get; set; }
        public double Quantity { get; set; }
    }
}
