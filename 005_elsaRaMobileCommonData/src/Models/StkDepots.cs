/*
 * A depot row linking a code to an item number. In SQLite, all three columns compare
 * case-insensitively.
 */
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    public class StkDepots
    {
        [Collation("nocase")]
        public string RecId { get; set; }

        [Collation("nocase")]
        public string Code { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }
    }
}
