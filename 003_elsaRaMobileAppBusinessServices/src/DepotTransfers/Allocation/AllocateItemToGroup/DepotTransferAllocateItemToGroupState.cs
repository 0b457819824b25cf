/*
 * Saves the allocate-to-group screen as one row, holding ScreenState and copied fields of the item
 * being allocated. The group item, the item to allocate and the transfer are marked Ignore, so
 * SQLite skips them and they must be set again after loading.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation.AllocateItemToGroup
{
    /// <summary>
    /// Stores the state of the AllocateItemToGroup Screen, to prevent data loss if the application terminates
    /// unexpectedly.
    /// </summary>
    public class DepotTransferAllocateItemToGroupState : ModelBase
    {
        public enum FormState
        {
            Search,
            AllocateNonUnique,
            AllocateUnique
        }

        public FormState ScreenState { get; set; }

        // ItemToAllocate
        [Collation("nocase")]
        public string ItemToAllocateDesc { get; set; }
        /// <summary>
        /// The nocase collation makes comparisons on this column ignore case.
        /// </summary>
        [Collation("nocase")]
        public string ItemToAllocateItemNo { get; set; }
        public decimal? ItemToAllocateQuantity { get; set; }
        public decimal? ItemToAllocateType { get; set; }
        [Collation("nocase")]
        public string ItemToAllocateRecid { get; set; }

        /// <summary>
        /// Not stored, so it must be supplied again after a load, before the controller's reload
        /// reads its TransNo and RecId.
        /// </summary>
        [Ignore]
        public DepotTransferItem GroupItem { get; set; }

        [Ignore]
        public DepotTransferItem ItemToAllocate { get; set; }

        [Ignore]
        public DepotTransfer DepotTransfer { get; set; }
    }
}
