/*
 * Links a ContNo and its ParentContNo to a BayCode, with a status of outgoing, incoming or on
 * site, and text columns compared without regard to case.
 */
using SQLite;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.Models
{
    public class BayContract : elsaRa.Mobile.CommonData.Models.ModelBase
    {
        /// <summary>
        /// Explicit numbers fix the value stored for each status, so reordering the members would
        /// not change saved rows.
        /// </summary>
        public enum BayContractStatusEnum
        {
            Outgoing = 0,
            Incoming = 1,
            Onsite = 2
        }

        [Collation("nocase")]
        public string BayCode { get; set; }
        
        [Collation("nocase")]
        public string ContNo { get; set; }
        
        [Collation("nocase")]
        public string ParentContNo { get; set; }
        
        [Collation("nocase")]
        public BayContractStatusEnum Status { get; set; }
    }
}
