/*
 * Holds the saved state of a stock-take form: the depot, the list scroll position and a waiting or
 * loaded flag, plus the items being counted. Each item copies its fields from a stock-take record
 * and keeps its own list of count rows. Count rows point back to their item through the item's
 * Key. Items and Counts are marked Ignore, so SQLite does not store them as columns of these rows.
 * Count rows can come from the server or be entered by hand, and marking an item as counted at
 * zero clears every row it holds.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeState
{
    public class StockTakeFormState : ModelBase
    {
        public StockTakeFormState()
        {
            Items = new List<StockTakeFormStateItem>();
        }

        public enum StateEnum
        {
            Waiting,
            ItemsLoaded,
        }

        public StateEnum State { get; set; }

        [Collation("nocase")]
        public string Depot { get; set; }

        /// <summary>
        /// Not stored as a column, so the items must be loaded and saved apart from this row.
        /// </summary>
        [Ignore]
        public List<StockTakeFormStateItem> Items { get; set; }

        [Collation("nocase")]
        public int ListViewPosition { get; set; }
    }

    public class StockTakeFormStateCount : ModelBase
    {
        [Collation("nocase")]
        public string StockTakeItemKey { get; set; }

        [Collation("nocase")]
        public string Reference1 { get; set; }

        [Collation("nocase")]
        public string Reference2 { get; set; }

        [Collation("nocase")]
        public double Count { get; set; }

        /// <summary>
        /// True only for rows built from a server record; rows entered on the device leave it
        /// false.
        /// </summary>
        public bool FromServer { get; set; }
    }

    public class StockTakeFormStateItem : ModelBase
    {
        public StockTakeFormStateItem()
        {
            Counts = new List<StockTakeFormStateCount>();
        }

        /// <summary>
        /// Copies each stock-take field one by one, after the parameterless constructor has created
        /// an empty Counts list.
        /// </summary>
        public StockTakeFormStateItem(CommonData.Models.StockTake stockTake)
            : this()
        {
            ItemNo = stockTake.ItemNo;
            Barcode = stockTake.Barcode;
            Description = stockTake.Description;
            Unique = stockTake.Unique;
            Counted = stockTake.Counted;
            TypeName = stockTake.TypeName;
            Depot = stockTake.Depot;
            Location = stockTake.Location;
            CountBefore = stockTake.CountBefore;
            ElsaRaRecId = stockTake.ElsaRaRecId;
            Username = stockTake.Username;
            SerialNo = stockTake.SerialNo;
            Bin = stockTake.Bin;
        }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string Barcode { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        public bool Unique { get; set; }

        public bool Counted { get; set; }

        [Collation("nocase")]
        public string TypeName { get; set; }

        [Collation("nocase")]
        public string Depot { get; set; }

        [Collation("nocase")]
        public string Location { get; set; }

        public double CountBefore { get; set; }

        [Collation("nocase")]
        public string ElsaRaRecId { get; set; }

        [Collation("nocase")]
        public string Username { get; set; }

        [Collation("nocase")]
        public string SerialNo { get; set; }

        [Collation("nocase")]
        public string Bin { get; set; }

        public bool Visible { get; set; }

        /// <summary>
        /// Not stored with the item, so count rows are saved as their own records and linked back
        /// by StockTakeItemKey.
        /// </summary>
        [Ignore]
        public List<StockTakeFormStateCount> Counts { get; set; }

        [Ignore]
        public double TotalCount
        {
            get
            {
                // An item with no count rows totals 0; rows of 3 and 2.5 give 5.5.
                return Counts.Sum(x => x.Count);
            }
        }

        internal void SetVisible(bool showCounted)
        {
            // Uncounted items are always shown, while counted items are shown only when
            // showCounted is true; for example, Counted true and showCounted false hides the item.
            Visible = !Counted | showCounted;
        }

        internal void AddCount(CommonData.Models.StockTakeCount source)
        {
            var count = new StockTakeFormStateCount();

            // Takes the item's Key at the moment the row is made, to link the row to this item.
            count.StockTakeItemKey = Key;
            count.Reference1 = source.Reference1;
            count.Reference2 = source.Reference2;
            count.Count = source.Count;
            count.FromServer = true;

            Counts.Add(count);
        }

        internal void AddCount(string reference1, string reference2, double count)
        {
            var c = new StockTakeFormStateCount();

            c.StockTakeItemKey = Key;
            c.Reference1 = reference1;
            c.Reference2 = reference2;
            c.Count = count;

            Counts.Add(c);
        }

        internal void SetCountedZero()
        {
            Counted = true;

            foreach (var c in Counts)
            {
                c.Count = 0;
            }

            // Makes sure a counted item has at least one row, so the zero result is kept even for
            // an item that was never counted.
            if (!Counts.Any())
            {
                AddCountForUncountedItem();
            }
        }

        internal void AddCountForUncountedItem()
        {
            Counts.Add(new StockTakeFormStateCount()
            {
                StockTakeItemKey = Key,
                Reference1 = string.Empty,
                Reference2 = string.Empty,
                Count = 0
            });
        }
    }
}
