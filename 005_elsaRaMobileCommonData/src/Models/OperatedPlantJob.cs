/*
 * Represents a plant job stored through sqlite-net. Its bookings are held in memory in
 * OperatedPlantBookings, which is not mapped to a column. The job's overall state and its set of
 * active bookings are not stored; both are worked out on each read from the bookings' status
 * flags.
 */
using elsaRa.Mobile.CommonData.Enums;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace elsaRa.Mobile.CommonData.Models
{
    public class OperatedPlantJob : ModelBase
    {
        #region Properties

        /// <summary>
        /// Starts with an empty collection because Status and ActiveBookings run LINQ over it
        /// directly and would throw on null.
        /// </summary>
        public OperatedPlantJob()
        {
            OperatedPlantBookings = new ObservableCollection<OperatedPlantBookingModel>();
        }

        /// <summary>
        /// With the nocase collation, SQLite ignores ASCII letter case when comparing this column.
        /// </summary>
        [Collation("nocase")]
        public string UserName { get; set; }

        public string Recid { get; set; }

        public string MachineItemNo { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string ContNo { get; set; }

        public string AcctNo { get; set; }

        public string AcctName { get; set; }

        public string SiteAddressLine1 { get; set; }

        public string SiteAddressLine2 { get; set; }

        public string SiteAddressLine3 { get; set; }

        public string SiteAddressLine4 { get; set; }

        public string SitePostCode { get; set; }

        public string Contact { get; set; }

        public string Telephone { get; set; }

        public string Details { get; set; }

        public string DelCont { get; set; }

        [Ignore]
        public ObservableCollection<OperatedPlantBookingModel> OperatedPlantBookings { get; set; }

        public string OperatedPlantDefectTestCode { get; set; }

        public string SerializedBookings { get; set; }

        public JobStatus Status
        {
            get
            {
                // All is true for an empty collection, so a job with no bookings reports
                // NotStarted. A booking must equal None exactly, so one holding only Unchecked
                // moves the job past NotStarted.
                if (OperatedPlantBookings.All(a => a.BookingStatus == OperatedPlantBookingModel.Status.None))
                {
                    return JobStatus.NotStarted;
                }
                else if (!OperatedPlantBookings.All(a => a.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.Agreed)))
                {
                    // not all bookings Agreed
                    return JobStatus.WIP;
                }
                else
                {
                    // Reached only when every booking has the Agreed bit or one of its aliases.
                    // For example, statuses 33 and 96 give Complete, while 33 and 1 give WIP.
                    return JobStatus.Complete;
                }
            }
        }

        public IEnumerable<OperatedPlantBookingModel> ActiveBookings
        {
            get
            {
                // A deferred query that re-reads the bookings each time it is enumerated. It picks
                // bookings with MobileProcessingStarted set and TimeCaptureCompleted clear, so
                // status 3 qualifies and 9 does not.
                return OperatedPlantBookings.Where(a => a.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.MobileProcessingStarted)
                && !a.BookingStatus.HasFlag(OperatedPlantBookingModel.Status.TimeCaptureCompleted));
            }
        }

        /// <summary>
        /// Completed and InProgress are aliases equal to Complete and WIP.
        /// </summary>
        public enum JobStatus
        {
            NotStarted = 0,
            WIP = 1,
            Complete = 2,
            Completed = Complete,
            InProgress = WIP
        }

        #endregion
    }
}
