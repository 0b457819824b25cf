 using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// The depots a particular operator can access
    /// </summary>
    public class DepotAccess : ModelBase
    {
        /// <summary>
        /// The operators login name
        /// </summary>
        [Collation ("nocase")]
        public string Username { get; set; }
        /// <summary>
        /// The depot code
        /// </summary>
        [Collation ("nocase")]
        public string DepotCode { get; set; }
    };
}
