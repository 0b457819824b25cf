using System;
using SQLite;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.Core.ServiceModule
{
    /// <summary>
    /// One service or repair row shown in the list; it is filled from the server response or from a
    /// local record.
    /// </summary>
    public class ServiceSearchResult : ModelBase
    {
        public enum ResultType
        {
            /// <summary>
            /// These values are set from the data and are not a direct cast: the server's Type 0
            /// maps to Repair.
            /// </summary>
            Service = 0,
            Repair
        }

        /// <summary>
        /// Gets or sets the itemNo.
        /// </summary>
        [Collation("nocase")]
        public string ItemNo { get; set; }

        /// <summary>
        /// Gets or sets the barcode.
        /// </summary>
        [Collation("nocase")]
        public string Barcode { get; set; }

        /// <summary>
        /// Gets or sets the itemNoDesc.
        /// </summary>
        [Collation("nocase")]
        public string ItemDesc { get; set; }

        /// <summary>
        /// Gets or sets the details.
        /// </summary>
        [Collation("nocase")]
        public string Details { get; set; }

        /// <summary>
        /// Gets or sets the depot.
        /// </summary>
        [Collation("nocase")]
        public string Depot { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        public double Quantity { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        [Collation("nocase")]
        public string RecId { get; set; }

        /// <summary>
        /// Gets or sets the ResultType (Service or Repair).
        /// </summary>
        public ResultType Type { get; set; }

        /// <summary>
        /// Gets or sets the test code.
        /// </summary>
        [Collation("nocase")]
        public string TestCode { get; set; }

        /// <summary>
        /// Gets or sets the test count.
        /// </summary>
        public int TestCount { get; set; }

        /// <summary>
        /// Gets or sets the incomplete test count.
        /// </summary>
        public int IncompleteTestCount { get; set; }

        /// <summary>
        /// Gets or sets the partially saved test count.
        /// </summary>
        public int PartiallySavedTestCount { get; set; }

        /// <summary>
        /// Gets the subgroup.
        /// </summary>
        public string SubGroup { get; set; }

        /// <summary>
        /// Gets the history record Id.
        /// </summary>
        public string HistoryRecId { get; set; }

        /// <summary>
        /// Gets the date of the service / repair.
        /// </summary>
        public DateTime Date { get; set; }
    }
}
