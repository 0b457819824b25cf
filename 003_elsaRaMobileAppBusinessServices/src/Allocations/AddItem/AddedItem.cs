/*
 * Holds one added item as a SQLite row through sqlite-net attributes, recording quantity, shortage
 * override, container, group, depot, meter readings and parent and inspection record ids.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.AddItem
{
    public class AddedItem : ModelBase
    {
        /// <summary>
        /// Collation nocase makes SQLite compare this column case-insensitively, so "ab1" and "AB1"
        /// match in queries and indexes.
        /// </summary>
        [Collation("nocase")]
        public string ItemNo { get; set; }
        [Collation("nocase")]
        public string Description { get; set; }
        public double Quantity { get; set; }
        public bool OverrideShortage { get; set; }
        [Collation("nocase")]
        public string Container { get; set; }
        [Collation("nocase")]
        public string ItemGroup { get; set; }
        [Collation("nocase")]
        public string ItemDepot { get; set; }
        /// <summary>
        /// StateKey, Contno, ParentRecId, InspRecId and ServicesOverridden have no collation
        /// attribute, so SQLite compares them with its default case-sensitive binary collation.
        /// </summary>
        public string StateKey { get; set; }
        public string Contno { get; set; }
        public string ParentRecId { get; set; }
        public string InspRecId { get; set; }
        public bool IsSubGroup { get; set; }
        public bool IsUnique { get; set; }
        public bool Metered { get; set; }
        public int Meter { get; set; }
        public int NewMeter { get; set; }
        public string ServicesOverridden { get; set; }
    }
}
