/*
 * Persists the working state of one contract job as a SQLite row: which workflow step the user has
 * reached, travel and on-site times, the results, notes, photo keys and signatures of three
 * checks, and the timesheet notes and signatures. Properties marked Ignore (the contract, the two
 * contract items and the break list) are not stored with the row and must be filled in separately
 * after loading. WorkHours, TravelHours and BreakHours are computed from the stored times on each
 * read, so they follow any change to those times or breaks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using elsaRa.Mobile.Common.Resources;


namespace elsaRa.Mobile.Core.QTimesheets
{
    public class ContractJobFormState : ModelBase
    {
        /// <summary>
        /// Strings start empty and Breaks starts as an empty list, so BreakHours and OnABreak can
        /// be read on a new instance without meeting a null list.
        /// </summary>
        public ContractJobFormState()
        {
            ContNo = string.Empty;
            UserItemRecId = string.Empty;
            OperatedItemRecId = string.Empty;
            Breaks = new List<ContractJobFormStateBreak>();
        }

        [Collation("nocase")]
        public string ContNo { get; set; }


        [Collation("nocase")]
        public bool BreakHoursEdited { get; set; }

        [Collation("nocase")]
        public string UserItemRecId { get; set; }

        [Collation("nocase")]
        public string OperatedItemRecId { get; set; }

        public DateTime OnsiteTravelStart { get; set; }

        public DateTime OnsiteTravelStop { get; set; }

        [Collation("nocase")]
        public string CustomerTimesheetNotes { get; set; }

        [Collation("nocase")]
        public string OperatorTimesheetNotes { get; set; }

        [Ignore]
        public Contract Contract { get; set; }

        [Ignore]
        public ContractItem OperatedItem { get; set; }

        [Ignore]
        public ContractItem UserItem { get; set; }

        /// <summary>
        /// Steps of the job workflow: travel to site with its checks, the on-site check and work,
        /// the timesheet and completion, then travel back off site. Each value is numbered
        /// explicitly because the state is saved as its integer, so renumbering would change the
        /// meaning of saved rows.
        /// </summary>
        public enum StateEnum
        {
            Initial = 0,
            ContractLoaded = 1,
            TravelChecklist = 2,
            TravelChecklistRecheck = 3, 
            StartTravelOnsite = 4,
            StopTravelOnsite = 5,
            Onsite = 6,
            OnsiteChecklist = 7,
            OnsiteChecklistRecheck = 8,
            InProgress = 9,
            Timesheet = 10,
            CompleteJob = 11,
            OffSiteTravelRole = 12,
            OffSiteTravelChecklist = 13,
            OffSiteTravelChecklistRecheck = 14,
            StartTravelOffsite = 15,
            StopTravelOffsite = 16,
            DayComplete = 17
        }

        /// <summary>
        /// NoResult is the zero value, so a newly created state reads as not yet checked.
        /// </summary>
        public enum CheckResultEnum
        {
            NoResult = 0,
            AllOk = 1,
            Defects = 2
        }

        public enum CompleteEnum
        {
            InProcess = 0,
            Complete = 1,
            NotComplete = 2
        }

        public StateEnum State { get; set; }

        public byte[] OnSiteSignature { get; set; }
        public DateTime OnSiteTime { get; set; }
        public DateTime OffSiteTime { get; set; }
        public DateTime EntryDate { get; set; }
        public double MinHours { get; set; }

        public byte[] TravelCheckSignature { get; set; }

        [Collation("nocase")]
        public string TravelCheckNotes { get; set; }

        public CheckResultEnum TravelCheckResult { get; set; }

        [Collation("nocase")]
        public string TravelCheckPhotoKey { get; set; }

        public byte[] OffSiteTravelCheckSignature { get; set; }

        [Collation("nocase")]
        public string OffSiteTravelCheckNotes { get; set; }

        public CheckResultEnum OffSiteTravelCheckResult { get; set; }

        [Collation("nocase")]
        public string OffSiteTravelCheckPhotoKey { get; set; }

        public CheckResultEnum OnSiteCheckResult { get; set; }

        [Collation("nocase")]
        public string OnSiteCheckNotes { get; set; }

        public byte[] OnSiteCheckSignature { get; set; }

        [Collation("nocase")]
        public string OnSiteCheckPhotoKey { get; set; }

        /// <summary>
        /// Rounded to two decimals, so on site at 09:00 and off site at 16:20 gives 7.333… hours,
        /// returned as 7.33.
        /// </summary>
        [Ignore]
        public double WorkHours { get { return Math.Round((OffSiteTime - OnSiteTime).TotalHours, 2); } }

        /// <summary>
        /// Adds the trip to site and the trip back, then rounds to two decimals: 08:00 to 08:45 and
        /// 17:00 to 17:30 give 0.75 + 0.5 = 1.25. A leg whose start and stop are both unset adds
        /// nothing.
        /// </summary>
        public double TravelHours
        {
            get
            {
                var toSite = OnsiteTravelStop - OnsiteTravelStart;
                var fromSite = OffsiteTravelStop - OffsiteTravelStart;
                return Math.Round((toSite + fromSite).TotalHours, 2);
            }
        }

        /// <summary>
        /// Returned only while BreakHoursEdited is true; at other times the setter still stores a
        /// value, but the getter ignores it.
        /// </summary>
        double breakHours;
        public double BreakHours
        {
            get
            {
                // A manual entry overrides the recorded breaks. Otherwise, breaks from 12:00 to
                // 12:30 and from 15:00 to 15:15 add up to 0.75.
                if (BreakHoursEdited)
                {
                    return breakHours;
                }
                else
                {
                    var fromBreaks = new TimeSpan(0);
                    // An open break still has an unset EndTime, so it is left out of the sum.
                    // An empty list gives 0.
                    foreach(var brk in this.Breaks)
                    {
                        if (brk.EndTime == default(DateTime))
                        {
                            continue;
                        }
                        var span = brk.EndTime - brk.StartTime;
                        fromBreaks = fromBreaks.Add(span);
                    }

                    return Math.Round(fromBreaks.TotalHours,2);
                }
            }
            set
            {
                breakHours = value;
            }
        }

        public byte[] OperatorTimesheetSignature { get; set; }

        public byte[] CustomerTimesheetSignature { get; set; }

        public DateTime OffsiteTravelStart { get; set; }

        public DateTime OffsiteTravelStop { get; set; }

        [Ignore]
        public List<ContractJobFormStateBreak> Breaks { get; set; }

        /// <summary>
        /// Tests the Complete flag rather than EndTime, so a break counts as open here until
        /// Complete is set, even after BreakHours has started counting it.
        /// </summary>
        [Ignore]
        public bool OnABreak { get { return Breaks.Any(x => !x.Complete); } }

        public CompleteEnum CompleteStatus { get; set; }

        public bool TravelDriver { get; set; }

        public bool PrimaryUser { get; set; }

        public bool DriverUser { get; set; }



    }
}
