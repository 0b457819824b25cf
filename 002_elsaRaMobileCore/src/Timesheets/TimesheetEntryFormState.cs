/*
 * Persisted state of the timesheet entry screen: the bound item, contract and contract-item
 * record, start and stop times, signatures, printed name, bonus, the current week and the flow
 * stage. Scalar and byte-array properties map to SQLite columns; Item, Contract, Checklist and
 * Hours carry [Ignore], so TimesheetEntryController stores the lists in their own tables and
 * fetches the item and contract again from ItemNo and ContNo. It implements ICheckListFormState
 * for the checklist base controller.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.Core.DefectCheckList;
using SQLite;

namespace elsaRa.Mobile.Core.Timesheets
{
    public class TimesheetEntryFormState : ModelBase, ICheckListFormState
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a named stage; the constructor sets
        /// Start explicitly.
        /// </summary>
        public enum StateEnum
        {
            Start = 1,
            DefectTimesheet,
            Stop,
            DayComplete,
            TimesheetEntry,
            WeekComplete
        }

        public TimesheetEntryFormState()
        {
            State = TimesheetEntryFormState.StateEnum.Start;
            Checklist = new List<ChecklistItem>();
            Hours = new List<TimesheetEntryFormStateHours>();
            ChecklistNotes = string.Empty;
            PrintedName = string.Empty;
            // Kept as text and sent as-is in the bonus parameter of the first enabled day's
            // transaction.
            Bonus = "0";
        }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string ContNo { get; set; }

        [Collation("nocase")]
        public string CIRecId { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime StopTime { get; set; }

        public byte[] ChecklistSignature { get; set; }

        [Collation("nocase")]
        public string ChecklistNotes { get; set; }

        [Collation("nocase")]
        public string PrintedName { get; set; }

        public byte[] CustomerSignature { get; set; }

        public byte[] OperatorSignature { get; set; }

        /// <summary>
        /// Compared with DateTime.Today in InitialSetup to skip reloading when the same contract
        /// line is reopened on the same day.
        /// </summary>
        public DateTime EntryDate { get; set; }

        public DateTime WeekStart { get; set; }

        [Collation("nocase")]
        public string Bonus { get; set; }

        /// <summary>
        /// Sent as the print status parameter of every transaction the week produces.
        /// </summary>
        public bool PTS { get; set; }

        [Ignore]
        public StockItem Item { get; set; }

        [Ignore]
        public Contract Contract { get; set; }

        [Ignore]
        public List<ChecklistItem> Checklist { get; set; }

        [Ignore]
        public List<TimesheetEntryFormStateHours> Hours { get; set; }

        public StateEnum State { get; set; }
    }
}
