/*
 * Persisted state of the new-timesheet search screen: whether an item has been found, the chosen
 * item, the last-used item offered as a default, and the contracts listed for it. Scalar
 * properties map to SQLite columns, while the contract list is excluded and saved in its own table
 * by the controller.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.Core.Timesheets
{
    public class NewTimesheetFormState : ModelBase 
    {
        public enum StateEnum
        {
            Search,
            ItemFound
        }

        /// <summary>
        /// Empty strings and a ready list let a state created by Reset be used and bound at once;
        /// State keeps its default, Search.
        /// </summary>
        public NewTimesheetFormState()
        {
            ItemNo = string.Empty;
            ItemDesc = string.Empty;
            Contracts = new List<NewTimesheetFormStateItem>();
        }

        public StateEnum State { get; set; }

        /// <summary>
        /// The nocase collation makes SQLite comparisons on this column case-insensitive.
        /// </summary>
        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string ItemDesc { get; set; }

        [Collation("nocase")]
        public string LastItemNumber { get; set; }

        [Collation("nocase")]
        public string LastItemDescription { get; set; }

        /// <summary>
        /// Not stored with this record; NewTimesheetController loads and flushes these rows itself.
        /// </summary>
        [Ignore]
        public List<NewTimesheetFormStateItem> Contracts { get; set; }
    }
}
