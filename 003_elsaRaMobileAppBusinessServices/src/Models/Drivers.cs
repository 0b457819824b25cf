/*
 * Stored driver record with a code, a name and a user name, all compared case-insensitively by
 * SQLite.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class Drivers: ModelBase
    {
        [Collation("nocase")]
        public string Code { get; set; }

        [Collation("nocase")]
        public string Name { get; set; }

        [Collation("nocase")]
        public string UserName { get; set; }
    }
}
