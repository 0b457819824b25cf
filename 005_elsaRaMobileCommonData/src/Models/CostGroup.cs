using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// A cost group item
    /// </summary>
    public class CostGroup : ModelBase
    {
        /// <summary>
        /// The group code
        /// </summary>
        [Collation("nocase")]
        public string Code { get; set; }
        /// <summary>
        /// The group name in local language
        /// </summary>
        [Collation("nocase")]
        public string Name { get; set; }
        /// <summary>
        /// The cost type linked to the group
        /// </summary>
        public short CostType { get; set; }
    }
}
