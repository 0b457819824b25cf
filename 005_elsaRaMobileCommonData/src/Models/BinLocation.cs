/*
 * Stores a bin location row for an item. Every column uses SQLite's nocase collation, so equality
 * and ordering on codes ignore letter case, e.g. "a1" matches "A1".
 */
using elsaRa.Mobile.Common;
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    public class BinLocation : ModelBase
    {
        [Collation("nocase")]
        public string RecId { get; set; }

        [Collation("nocase")]
        public string BinCode { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }
    }
}
