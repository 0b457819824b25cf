using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation.AddItems
{
    /// <summary>
    /// Stores the state of the AddItemScreens, to prevent data loss if the application terminates unexpectedly.
    /// </summary>
    public class DepotTransferAddItemState : ModelBase
    {
        public enum FormState
        {
            Search,
            ItemLoaded
        }

        public FormState ScreenState { get; set; }

        [Ignore]
        public DepotTransferItem ItemToAdd { get; set; }

        // ItemToAdd
        [Collation("nocase")]
        public string ItemDescription { get; set; }
        public decimal? ItemQuantity { get; set; }
        [Collation("nocase")]
        public string ItemNo { get; set; }
        [Collation("nocase")]
        public string TransNo { get; set; }
        /// <summary>
        /// Stored and used as the start of the stock availability window.
        /// </summary>
        public DateTime StartDate { get; set; }       
    }
}
