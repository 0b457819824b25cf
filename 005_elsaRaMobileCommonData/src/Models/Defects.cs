using SQLite;
using System;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// A defect logged on an EIR (or an imperium EIR with no contract attached)
    /// </summary>
    public class Defects : ModelBase
    {
        /// <summary>
        /// The rec id on imperium for the defect
        /// </summary>
        [Collation ("nocase")]
        public string RecId { get; set; }
        /// <summary>
        /// The item the defect is on
        /// </summary>
        [Collation ("nocase")]
        public string ItemNo { get; set; }
        /// <summary>
        /// The operator's login name
        /// </summary>
        [Collation ("nocase")]
        public string Username { get; set; }
        /// <summary>
        /// The time and date the defect was created (on the server)
        /// </summary>
        [Collation ("nocase")]
        public DateTime DefectTime { get; set; }
        /// <summary>
        /// The test response id on imperium
        /// </summary>
        [Collation ("nocase")]
        public string TestResId { get; set; }
        /// <summary>
        /// The result the item passed/failed on the test
        /// </summary>
        [Collation ("nocase")]
        public string Result { get; set; }
        /// <summary>
        /// The completed flag
        /// </summary>
        [Collation ("nocase")]
        public decimal? CompletFlag { get; set; }
        /// <summary>
        /// The result number the item passed/failed on the test
        /// </summary>
        [Collation ("nocase")]
        public decimal? ResultNumber { get; set; }
        /// <summary>
        /// The test code for this result item
        /// </summary>
        [Collation ("nocase")]
        public string TestCode { get; set; }
        /// <summary>
        /// The test name
        /// </summary>
        [Collation ("nocase")]
        public string TestName { get; set; }
        /// <summary>
        /// The result text if this item was a pass/fail or a text box
        /// </summary>
        [Collation ("nocase")]
        public string ResultText { get; set; }
        /// <summary>
        /// The defect type
        /// </summary>
        [Collation ("nocase")]
        public decimal? DefectType { get; set; }
    }
}
