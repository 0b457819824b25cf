/*
 * Snapshot of the removal form that the view receives on each state update.
 */
using System;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Deallocation
{
    public class RemovalStateUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Describes an empty form: nothing loaded, blank strings and zero quantity.
        /// </summary>
        public RemovalStateUpdateEventArgs()
        {
            ItemLoaded = false;
            ItemNo = string.Empty;
            ItemUnique = false;
            ItemDescription = string.Empty;
            Quantity = 0.0;
        }

        /// <summary>
        /// This constructor always marks an item as loaded; the form state uses it only when one
        /// is.
        /// </summary>
        public RemovalStateUpdateEventArgs(string itemNo, bool itemUnique, string itemDescription, double quantity)
        {
            ItemLoaded = true;
            ItemNo = itemNo;
            ItemUnique = itemUnique;
            ItemDescription = itemDescription;
            Quantity = quantity;
        }

        public bool ItemLoaded { get; private set; }
        public string ItemNo { get; set; }
        public bool ItemUnique { get; private set; }
        public string ItemDescription { get; set; }
        public double Quantity { get; set; }
    }

}
