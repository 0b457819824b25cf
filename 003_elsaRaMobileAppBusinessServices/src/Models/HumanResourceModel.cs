/*
 * Stored record with a code, a name and a user name; nocase makes SQLite match all three
 * case-insensitively.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class HumanResourceModel : ModelBase
    {
        [Collation("nocase")]
        public string Code { get; set; }

        [Collation("nocase")]
        public string Name { get; set; }

        [Collation("nocase")]
        public string UserName { get; set; }
    }
}
