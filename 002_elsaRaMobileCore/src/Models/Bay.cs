/*
 * Holds one bay record for the local SQLite store, with text columns matched without regard to
 * case, plus an in-memory list of its contracts that is not stored as a column.
 */
using System.Collections.Generic;
using SQLite;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.Models
{
    public class Bay : elsaRa.Mobile.CommonData.Models.ModelBase
    {
        /// <summary>
        /// Code, Description and the contract list start empty so readers need no null checks,
        /// while Depot and ParContNo stay null until set.
        /// </summary>
        public Bay()
        {
            Code = string.Empty;
            Description = string.Empty;
            BayContracts = new List<BayContract>();
        }

        [Collation("nocase")]
        public string Code { get; set; }
        
        [Collation("nocase")]
		public string Description { get; set; }
        
        [Collation("nocase")]
        public string Depot { get; set; }
        
        [Collation("nocase")]
        public string ParContNo { get; set; }

        [Ignore]
        public List<BayContract> BayContracts { get; set; }
    }
}
