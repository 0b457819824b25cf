/*
 * Models one order line stored through SQLite, linked to its order by OrderNo and to a parent line
 * by InspParItem holding the parent's InspRecId. It decides which line types show for allocation,
 * and it collects a line's nested children from an Order's in-memory Items.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class OrderItem : ModelBase
    {
        [Collation("nocase")]
        public string OrderNo { get; set; }        
        [Collation("nocase")]
        public string ItemNo { get; set; }
        [Collation("nocase")]
        public string Location { get; set; }
        [Collation("nocase")]
        public string Memo { get; set; }
        [Collation("nocase")]
        public string Description { get; set; }
        public ItemType Type { get; set; }
        public ItemGroupType GroupType { get; set; }
        public ItemStatus Status { get; set; }
        public double Quantity { get; set; }
        public double QuantityPacked { get; set; }
        public long DocNo2 { get; set; }
        public DateTime DocDate2 { get; set; }
        [Collation("nocase")]
        public string Depot { get; set; }
        [Collation("nocase")]
        public string InspRecId { get; set; }
        [Collation("nocase")]
        public string InspParItem { get; set; }
        public Order.OrderStatus OrderStatus { get; set; }
        [Collation("nocase")]
        public string SubGroup { get; set; }
        public bool Active { get; set; }
        public bool Unique { get; set; }
        public short RequiredImageCount { get; set; }

        /// <summary>
        /// Packing mode shows only Hire and Sale lines, otherwise only Subgrp and Text lines;
        /// XHire, Document and Crew show in neither. Stock and HS share Hire's value, so they pass
        /// in packing mode.
        /// </summary>
        public bool ShowForAllocation(bool packingMode)
        {
            bool isOK = false;
            if (!packingMode)
            {
                if (Type == ItemType.Subgrp || Type == ItemType.Text)
                    isOK = true;
            }
            else
            {
                if (Type == ItemType.Hire || Type == ItemType.Sale)
                    isOK = true;
            }

            return isOK;
        }

        public List<OrderItem> GetAllDescendants(Order order)
        {
            List<OrderItem> descendants = new List<OrderItem>();
            // Children are the order's items whose InspParItem equals this line's InspRecId by
            // ordinary case-sensitive string equality, not the nocase collation of the columns;
            // order.Items must be non-null.
            List<OrderItem> children = order.Items.Where(x => x.InspParItem == InspRecId).ToList();

            // Depth first: each child is added before its own descendants, so for A with children
            // B and C, and B with child D, the list reads B, D, C.
            foreach (var child in children)
            {
                descendants.Add(child);
                descendants.AddRange(child.GetAllDescendants(order));
            }

            return descendants;
        }


        public enum ItemType
        {
            Hire = 0,
            XHire,
            Subgrp,
            Sale,
            Document,
            Text,
            Crew,
            // Names the screens also use: a stock line is the firm's own (hire) stock item, a
            // subgroup line is Subgrp.
            Stock = Hire,
            HS = Hire,
            Subgroup = Subgrp
        }

        public enum ItemGroupType
        {
            Sales = 0,
            Hire = 1
        }

        /// <summary>
        /// Completed has no explicit value and follows Quote, so it is 100.
        /// </summary>
        public enum ItemStatus
        {
            Allocated = 0,
            Issued = 1,
            Quote = 99,
            Completed,
            // A subgroup line at status 0 is not yet allocated.
            Unallocated = Allocated
        }
    }
}
