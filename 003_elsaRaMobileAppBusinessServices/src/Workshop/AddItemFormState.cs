/*
 * Holds the values of an add-item form as settable properties with sqlite-net column attributes. A
 * new instance has Quantity set to the text "0", and every other string starts as null.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class AddItemFormState : ModelBase
    {
        public AddItemFormState()
        {
            Quantity = "0";
        }

        public int ItemType { get; set; }

        /// <summary>
        /// Collation("nocase") makes SQLite compare and sort this column's values without regard to
        /// letter case. The same applies to the other columns marked this way.
        /// </summary>
        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string ItemDesc { get; set; }

        [Collation("nocase")]
        public string ItemRecId { get; set; }

        [Collation("nocase")]
        public string Quantity { get; set; }
        public bool Recharge { get; set; }
        public bool UniqueItem { get; set; }

        /// <summary>
        /// The constructor leaves this unset, so a new instance starts at Search (0), not at
        /// Default.
        /// </summary>
        public StateEnum State { get; set; }
        public string Depot { get; set; }
        public bool BackOrder { get; set; }

        public string PartNumber { get; set; }
        public string AfterMarketPartNumber { get; set; }
        public string Supplier { get; set; }

        public string Reason { get; set; }

        public string Description { get; set; }
        public string Price { get; set; }

        public decimal SupplierPrice { get; set; }

        /// <summary>
        /// Default is another name for ItemSelected, so both have the value 1, and Search has the
        /// value 0.
        /// </summary>
        public enum StateEnum { Search, ItemSelected, Default = ItemSelected }
    }
}
