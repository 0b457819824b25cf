using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// A depot from imperium
    /// </summary>
    public class Depot : ModelBase
    {
        /// <summary>
        /// The code of the depot
        /// </summary>
        [Collation ("nocase")]
        public string Code { get; set; }
        /// <summary>
        /// The name of the depot
        /// </summary>
        [Collation ("nocase")]
        public string Name { get; set; }
        /// <summary>
        /// The region the depot exists in
        /// </summary>
        [Collation ("nocase")]
        public string Region { get; set; }
    }
}
