using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// A depot transfer order from imperium
    /// </summary>
    public class DepotTransfer : ModelBase
    {
        /// <summary>
        /// The rec id on imperium for this depot transfer
        /// </summary>
        [Collation ("nocase")]
        public string RecId { get; set; }
        /// <summary>
        /// The transaction number
        /// </summary>
        [Collation ("nocase")]
        public string TransNo { get; set; }
        /// <summary>
        /// The status of the depttransfer, i.e. open or posted
        /// </summary>
        public decimal? Status { get; set; }
        /// <summary>
        /// The ref number
        /// </summary>
        [Collation ("nocase")]
        public string RefNo { get; set; }
        /// <summary>
        /// The linked order on the transaction
        /// </summary>
        [Collation ("nocase")]
        public string LinkedOrder { get; set; }
        /// <summary>
        /// The depot we are transferring from
        /// </summary>
        [Collation ("nocase")]
        public string DepotFrom { get; set; }
        /// <summary>
        /// The depot we are transferring to
        /// </summary>
        [Collation ("nocase")]
        public string DepotTo { get; set; }
        /// <summary>
        /// The departure date 
        /// </summary>
        [Collation ("nocase")]
        public DateTime DepartureDate { get; set; }
        /// <summary>
        /// The departure time
        /// </summary>
        [Collation ("nocase")]
        public string DepartureTime { get; set; }
        /// <summary>
        /// Whether this order is linked to anything
        /// </summary>
        public decimal? LinkedTo { get; set; }
        /// <summary>
        /// The state key for refreshing this item
        /// </summary>
        [Collation ("nocase")]
        public string StateKey { get; set; }
        /// <summary>
        /// The items/groups on this transfer
        /// </summary>
        [Ignore]
        public List<DepotTransferItem> DepotTransferGroups { get; set; }
        /// <summary>
        /// All the newly added items that do not exist on the server
        /// </summary>
        [Ignore]
        public List<DepotTransferItem> AddedItems { get; set; }
        /// <summary>
        /// The delivery items on the order
        /// </summary>
        [Ignore]
        public List<DepotTransferItem> DeliveryItems { get; set; }
        /// <summary>
        /// All the items on the service in the case of a full service
        /// </summary>
        [Ignore]
        public List<DepotTransferItem> DepotTransferAllItems { get; set; }
        /// <summary>
        /// Whether the live items were allocated or not
        /// </summary>
        public bool LiveItemsAllocated { get; set; }
        /// <summary>
        /// Whether service replacement is allowed on this return transfer
        /// </summary>
        public int AllowDSServRep { get; set; }
        /// <summary>
        /// Serialize the item for uploading
        /// </summary>
        public string GetItemJSON()
        {
            // The properties marked Ignore are skipped only by SQLite, so the item lists are still
            // included in this JSON.
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// A depot transfer item
    /// </summary>
    public class DepotTransferItem : ModelBase
    {
        /// <summary>
        /// The record ID on imperium for this line
        /// </summary>
        [Collation ("nocase")]
        public string RecId { get; set; }
        /// <summary>
        /// The item number for this line of the transaction
        /// </summary>
        [Collation ("nocase")]
        public string ItemNo { get; set; }
        /// <summary>
        /// The transaction number this item belongs to
        /// </summary>
        [Collation ("nocase")]
        public string TransNo { get; set; }
        /// <summary>
        /// The type of item 
        /// </summary>
        /// <see cref="DepotTransferItemEnum" />
        public decimal? Type { get; set; }
        /// <summary>
        /// The quantity to transfer
        /// </summary>
        public decimal? Quantity { get; set; }
        /// <summary>
        /// The original quantity
        /// </summary>
        public decimal? OriginalQuantity { get; set; }
        /// <summary>
        /// The real quantity allocated to the line, goes up when pressing +
        /// and down when pressing -
        /// </summary>
        public double QuantityAllocated { get; set; }
        /// <summary>
        /// Whether the item is unique, if so then the transfer
        /// can only be +/- 1 - no actual stock adjustment
        /// </summary>
        public decimal? Unique { get; set; }
        /// <summary>
        /// The quantity left to allocate
        /// </summary>
        public double QuantityLeftToAllocate => (double)Quantity.GetValueOrDefault() - QuantityAllocated;
        /// <summary>
        /// The item's description
        /// </summary>
        [Collation ("nocase")]
        public string Desc { get; set; }
        /// <summary>
        /// Any new live allocation items created
        /// </summary>
        [Ignore]
        public List<DepotTransferItem> NewDepotTransferItems { get; set; }
        /// <summary>
        /// The state key for refreshing the item
        /// </summary>
        [Collation ("nocase")]
        public string StateKey { get; set; }
        /// <summary>
        /// Whether this item is new, and thus should not have a +/- button
        /// </summary>
        public bool NewItem { get; set; }
        /// <summary>
        /// Whether this item has been checked on the server or not
        /// when trying to add a new item
        /// </summary>
        public bool CheckedOnServer { get; set; }
        /// <summary>
        /// The status of the item, i.e. whether it has been delivered and verified
        /// </summary>
        public decimal? Status { get; set; }
        /// <summary>
        /// The rec id of the item this line was allocated from
        /// </summary>
        [Collation ("nocase")]
        public string RecIdOfItemAllocatedFrom { get; set; } = String.Empty;
        /// <summary>
        /// The services overridden on this line
        /// </summary>
        public string ServicesOverridden { get; set; } = String.Empty;
        /// <summary>
        /// The DI rec id
        /// </summary>
        [Ignore]
        public string DiRecId { get; set; } = string.Empty;
        /// <summary>
        /// Serialises the line, including its ignored lists, for upload.
        /// </summary>
        public string GetItemJSON()
        {
            return JsonConvert.SerializeObject(this);
        }
        /// <summary>
        /// List of services due to be overridden for the depot transfer line item
        /// </summary>
        [Ignore]
        public List<ServiceDueSearchResult> ServiceDueItems { get; set; }

    }

    /// <summary>
    /// The result of searching for a Depot transfer for service/return
    /// </summary>
    public class DepotTransferSearchResult : ModelBase
    {
        /// <summary>
        /// The rec id in imperium
        /// </summary>
        public string RecId { get; set; }
        /// <summary>
        /// The transaction number on imperium
        /// </summary>
        public string TransNo { get; set; }
        /// <summary>
        /// The status of the transaction on imperium
        /// </summary>
        public decimal? Status { get; set; }
        /// <summary>
        /// The ref no of the transaction
        /// </summary>
        public string RefNo { get; set; }
        /// <summary>
        /// The LO of the transaction
        /// </summary>
        public string LinkedOrder { get; set; }
        /// <summary>
        /// Whether this depot transfer is linked to anything
        /// a value of > 0 indicates it is linked to something
        /// </summary>
        public decimal? LinkedTo { get; set; }
        /// <summary>
        /// The account department code this transfer is from
        /// </summary>
        public string DepotFrom { get; set; }
        /// <summary>
        /// An indicatator of whether this is an auto-return
        /// </summary>
        public decimal? AutoReturn { get; set; }
        /// <summary>
        /// The rec id for the auto-return
        /// </summary>
        public string ReturnRecId { get; set; }
        /// <summary>
        /// The service date
        /// </summary>
        public DateTime SDate { get; set; }
        /// <summary>
        /// Whether this order is linked to a return/collection or not
        /// </summary>
        public string RETURNTRANSFERLINK { get; set; }
    }
}
