/*
 * Models a package group keyed by Code and its item lines, both stored through SQLite; the group
 * keeps its lines in an in-memory list that the table does not store.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class PackageGroup : ModelBase
    {
        public PackageGroup()
        {
            Items = new List<PackageGroupItem>();
        }

        [Collation("nocase")]
        public string Code { get; set; }

        /// <summary>
        /// Ignored by the mapping; starts empty from the constructor and is filled by whatever
        /// loads the PackageGroupItem rows.
        /// </summary>
        [Ignore]
        public List<PackageGroupItem> Items { get; set; }
    }


    public class PackageGroupItem : ModelBase
    {
        [Collation("nocase")]
        public string Code { get; set; }
        [Collation("nocase")]
        public string ItemNo { get; set; }
        [Collation("nocase")]
        public string ItemDesc { get; set; }
        public double Quantity { get; set; }
        public bool Unique { get; set; }
        [Collation("nocase")]
        public string GrpCode { get; set; }
        [Collation("nocase")]
        public string InspRecId { get; set; }
    }
}
