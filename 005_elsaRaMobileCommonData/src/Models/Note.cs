/*
 * Note row stored in SQLite, with case-insensitive text columns, an OrderTypeEnum Type and a
 * timestamp. It can also hold InspRECID and InspPARITEM ids.
 */
using System;
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    public class Note: ModelBase
    {
        public Note()
        {
        }

        [Collation("nocase")]
        public string OrderNo { get; set; }
        public OrderTypeEnum Type { get; set; }
        public DateTime TimeStamp { get; set; }

        [Collation("nocase")]
        public string UserName { get; set; }

        [Collation("nocase")]
        public string Subject { get; set; }

        [Collation("nocase")]
        public string Details { get; set; }
        /// <summary>
        /// Built on each read, for example "ops (&lt;TimeStamp in current culture&gt;) - Late". A
        /// null UserName or Subject prints as empty text.
        /// </summary>
        public string Header
        {
            get { return string.Format("{0} ({1}) - {2}", UserName, TimeStamp, Subject); }
        }

        [Collation("nocase")]
        public string InspRECID { get; set; }

        [Collation("nocase")]
        public string InspPARITEM { get; set; }

        /// <summary>
        /// Each member's number is its position, starting with HireOrder = 0, so reordering members
        /// changes the number each name maps to.
        /// </summary>
        public enum OrderTypeEnum
        {
            HireOrder,
            SalesOrder,
            Invoice,
            PurchaseOrder,
            StockItem,
            Requitions,
            WorkshopJobs,
            DepotTransfer,
            JourneyMaintenance,
            OffHireRequest,
            DeliveryAddress,
            Order
        }
    }
}
