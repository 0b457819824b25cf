/*
 * Stored screen state for amending one transfer item; Item is marked Ignore, so only Quantity,
 * TotalQuantity and ItemLoaded become columns.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Transfer.AmendItemQuantities
{
    public class DepotTransferAmendItemQuantitiesState : ModelBase
    {
        [Ignore]
        public DepotTransferItem Item { get; set; }

        public double Quantity { get; set; }
        public double TotalQuantity { get; set; }

        public bool ItemLoaded { get; set; }
    }
}
