/*
 * One day row of the week's timesheet grid: its date, six numbered hour slots each with a note,
 * and whether the day can be edited. GetHours/SetHours and GetNotes/SetNotes map slot numbers 1–6
 * onto the fixed properties so callers can address a column by index, as UpdateHours does.
 * Out-of-range slots read as 0 or an empty string, and writes to them are dropped. Rows are stored
 * in their own SQLite table.
 */
using System;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.Core.Timesheets
{
    public class TimesheetEntryFormStateHours : ModelBase
    {
        public DateTime Date { get; set; }

        public double Hours1 { get; set; }

        public double Hours2 { get; set; }

        public double Hours3 { get; set; }

        public double Hours4 { get; set; }

        public double Hours5 { get; set; }

        public double Hours6 { get; set; }

        [Collation("nocase")]
        public string Notes1 { get; set; }

        [Collation("nocase")]
        public string Notes2 { get; set; }

        [Collation("nocase")]
        public string Notes3 { get; set; }

        [Collation("nocase")]
        public string Notes4 { get; set; }

        [Collation("nocase")]
        public string Notes5 { get; set; }

        [Collation("nocase")]
        public string Notes6 { get; set; }

        /// <summary>
        /// Set by the controller only for days between the hire date and today; the first enabled
        /// row is the one that carries the bonus.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// GetHours(3) returns Hours3; GetHours(0) or GetHours(7) return 0, the same as an unset
        /// slot.
        /// </summary>
        public double GetHours(int slot)
        {
            switch (slot)
            {
                case 1:
                    return Hours1;
                case 2:
                    return Hours2;
                case 3:
                    return Hours3;
                case 4:
                    return Hours4;
                case 5:
                    return Hours5;
                case 6:
                    return Hours6;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// An out-of-range slot leaves every property unchanged and raises no error.
        /// </summary>
        public void SetHours(int slot, double hours)
        {
            switch (slot)
            {
                case 1:
                    Hours1 = hours;
                    break;
                case 2:
                    Hours2 = hours;
                    break;
                case 3:
                    Hours3 = hours;
                    break;
                case 4:
                    Hours4 = hours;
                    break;
                case 5:
                    Hours5 = hours;
                    break;
                case 6:
                    Hours6 = hours;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Out-of-range slots give an empty string, while an unset in-range slot gives null, since
        /// NotesN have no initial value.
        /// </summary>
        public string GetNotes(int slot)
        {
            switch (slot)
            {
                case 1:
                    return Notes1;
                case 2:
                    return Notes2;
                case 3:
                    return Notes3;
                case 4:
                    return Notes4;
                case 5:
                    return Notes5;
                case 6:
                    return Notes6;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// As with SetHours, an out-of-range slot is dropped without error.
        /// </summary>
        public void SetNotes(int slot, string notes)
        {
            switch (slot)
            {
                case 1:
                    Notes1 = notes;
                    break;
                case 2:
                    Notes2 = notes;
                    break;
                case 3:
                    Notes3 = notes;
                    break;
                case 4:
                    Notes4 = notes;
                    break;
                case 5:
                    Notes5 = notes;
                    break;
                case 6:
                    Notes6 = notes;
                    break;
                default:
                    return;
            }
        }
    }
}
