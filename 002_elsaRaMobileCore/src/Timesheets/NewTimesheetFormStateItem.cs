/*
 * One row in the contract list of the new-timesheet screen: three display lines plus the contract
 * number, contract-item record id and item number the row stands for, stored in its own SQLite
 * table.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.Core.Timesheets
{
    public class NewTimesheetFormStateItem : ModelBase
    {
        [Collation("nocase")]
        public string Title { get; set; }

        /// <summary>
        /// Details is the one text column here without the nocase collation.
        /// </summary>
        public string Details { get; set; }

        [Collation("nocase")]
        public string Details2 { get; set; }

        [Collation("nocase")]
        public string Contract { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string CIRecId { get; set; }
    }
}
