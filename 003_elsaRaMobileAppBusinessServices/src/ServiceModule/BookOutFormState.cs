/*
 * Holds the state of the book-out form as flat properties that SQLite can store as a row. The
 * constructor sets the starting values: today as the last service date, item search enabled, save
 * disabled, on-site 0 and empty strings for details, search text, history record and depot. String
 * columns, and also PassedTest, carry a case-insensitive collation. ServiceRecord and ShowStatus
 * are marked Ignore, so they are not stored.
 */
namespace elsaRa.Mobile.AppBusinessServices.ServiceModule
{
    using System;
    using elsaRa.Mobile.CommonData.Models;
    using SQLite;

    public class BookOutFormState : ModelBase
    {
        public BookOutFormState()
        {
            this.LastServiceDate = DateTime.Today;
            this.EnableItemSearch = true;
            this.Details = string.Empty;
            this.EnableSave = false;
            this.SearchText = string.Empty;
            this.OnSite = 0;
            this.HistoryRecID = string.Empty;
            this.CurrentDepot = string.Empty;
            this.DepotOverride = false;
        }

        /// <summary>
        /// Search is 0 and ItemLoaded is 1. FormStart and NoSelection are aliases with the same
        /// value 0, so they compare equal to Search.
        /// </summary>
        public enum StateEnum
        {
            Search,
            ItemLoaded,
            // The start of the form, before an item is chosen, under the names the screens use.
            FormStart = Search,
            NoSelection = Search,
        }

        [Collation("nocase")]
        public int PassedTest { get; set; }

        /// <summary>
        /// The constructor does not set this, so a new state starts at the default value 0, which
        /// is Search.
        /// </summary>
        public StateEnum State { get; set; }

        [Collation("nocase")]
        public string ServiceRecordRecId { get; set; }

        /// <summary>
        /// Kept as text; the corporate book-out converts it with Convert.ToDecimal, so an
        /// unparsable value fails only when the transaction is built.
        /// </summary>
        [Collation("nocase")]
        public string Quantity { get; set; }

        public bool UpdateLastServiceDate { get; set; }

        [Collation("nocase")]
        public string ServiceLevel { get; set; }

        public bool ShowServiceFields { get; set; }

        public bool ShowUpdateLastServiceDate { get; set; }

        public bool EnableLastServiceDate { get; set; }

        public bool EnableUpdateLastDate { get; set; }

        public bool EnableItemSearch { get; set; }

        [Collation("nocase")]
        public string Status { get; set; }

        /// <summary>
        /// The old reading is numeric while MeterNew is text entered on the form; only MeterNew is
        /// converted for the transaction.
        /// </summary>
        public double MeterOld { get; set; }

        [Collation("nocase")]
        public string MeterNew { get; set; }

        public bool EnableQuantity { get; set; }

        public bool UserHasAccess { get; set; }

        public DateTime LastServiceDate { get; set; }

        [Collation("nocase")]
        public string Details { get; set; }

        public bool EnableSave { get; set; }

        [Collation("nocase")]
        public string SearchText { get; set; }

        public bool FinishOnSave { get; set; }

        [Collation("nocase")]
        public string ItemDesc1 { get; set; }

        [Collation("nocase")]
        public string ItemDesc2 { get; set; }

        [Collation("nocase")]
        public string ItemDesc3 { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        public bool IsItemMetered { get; set; }

        [Collation("nocase")]
        public string ItemBarcode { get; set; }

        [Collation("nocase")]
        public string ItemSerialNo { get; set; }

        public bool IsCustomerEquipment { get; set; }

        public bool FailedTest { get; set; }

        public bool FailedTestInCorp { get; set; }

        public int OnSite { get; set; }

        public string HistoryRecID { get; set; }

        public string CurrentDepot { get; set; }

        public bool DepotOverride { get; set; }

        /// <summary>
        /// Because it is not stored, a state row read back from the table has no service record
        /// until one is loaded again.
        /// </summary>
        [Ignore]
        public StockItemServiceRecord ServiceRecord { get; set; }

        /// <summary>
        /// Computed from State rather than stored, and true only once an item is loaded.
        /// </summary>
        [Ignore]
        public bool ShowStatus => this.State == StateEnum.ItemLoaded;

        public bool AwaitingApproval { get; set; }
    }
}
