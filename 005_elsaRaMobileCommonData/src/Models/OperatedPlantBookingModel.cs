/*
 * Holds one operated-plant booking: a set of status bits, identifiers, a shift, and the timesheet
 * periods from which per-type hour totals are formatted. AddStatus and RemoveStatus change the
 * status bits, setting or clearing the given flags without touching the others. Only PTS and
 * FullDay raise property-change notifications through the MvvmLight ObservableObject base. The
 * other properties, including BookingStatus when changed through AddStatus or RemoveStatus, change
 * without notification.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.CommonData.Enums;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace elsaRa.Mobile.CommonData.Models
{
    public class OperatedPlantBookingModel : ObservableObject
    {
        #region Properties

        /// <summary>
        /// Each value is a distinct power of two, so several can be held at once. Many names are
        /// aliases that share an earlier value's bit: CustomerAccepted, ACCEPTED_COORDINATOR and
        /// BookingAgreed are all 32, like Agreed. COMPLETED equals Authorised (64), which is a
        /// different bit from Completed (8192).
        /// </summary>
        [Flags]
        public enum Status
        {
            None = 0, // 0
            MobileProcessingStarted = 1, // 1
            PromptedForTravel = 2, // 2
            PromptedForDefects = 4, // 4
            TimeCaptureCompleted = 8, // 8
            EditedInOffice = 16, // 16
            Agreed = 32, // 32
            Authorised = 64, // 64
            ActiveBooking = 128, // 128
            CheckedForAgreement = 256,
            CustomerAccepted = Agreed,
            Unchecked = 512,
            PROPOSED = 1024,
            ACCEPTED_DRIVER = 2048,
            ACCEPTED_COORDINATOR = Agreed,
            COMPLETED = Authorised,
            TIME_CAPTURED = 4096,
            ACTIVE = MobileProcessingStarted,
            Completed = 8192,
            NONE = None,
            ShowDefectsNotShown = PromptedForDefects,
            TimeCaptured = TimeCaptureCompleted,
            RequiresReturnTravelChecked = 16384,
            TravelQuestionAsked = PromptedForTravel,
            BookingAgreed = Agreed,
            Void = 32768,
            Dispatched = 65536,
            Posted = 131072,
            Reposted = 262144,
            Pending = 524288,
            Rework = 1048576,
            Sidelined = 2097152
        }
        public Status BookingStatus { get; set; }

        /// <summary>
        /// A bitwise OR keeps the existing bits. For example, status 1 plus Agreed (32) gives 33,
        /// and adding a bit that is already set changes nothing.
        /// </summary>
        public void AddStatus(Status newStatus)
        {
            BookingStatus = BookingStatus | newStatus;
        }

        /// <summary>
        /// Clears only the given bits: 33 &amp; ~32 gives 1. Removing None (0) or a bit that is not
        /// set leaves the status unchanged.
        /// </summary>
        public void RemoveStatus(Status newStatus)
        {
            BookingStatus = BookingStatus & ~newStatus;
        }

        public string RecId { get; set; }

        public string JobRecId { get; set; }

        public DateTime Date { get; set; }

        #region PTS

        private bool pTS;

        public bool PTS
        {
            get
            {
                return pTS;
            }
            set
            {
                pTS = value;
                this.RaisePropertyChanged(() => PTS);
            }
        }

        #endregion

        #region FullDay

        private bool fullDay;

        public bool FullDay
        {
            get
            {
                return fullDay;
            }
            set
            {
                fullDay = value;
                this.RaisePropertyChanged(() => FullDay);
            }
        }


        #endregion

        public string ShiftRecId { get; set; }

        public OperatedPlantshift Shift { get; set; }

        /// <summary>
        /// Starts as an empty collection, so GetHours works on a new booking.
        /// </summary>
        public ObservableCollection<MobileTimesheetPeriod> TimePeriods { get; set; } = new ObservableCollection<MobileTimesheetPeriod>();
        #endregion

        #region Methods

        /// <summary>
        /// Adds up EndTime minus StartTime for every period whose Type matches, starting from a
        /// zero TimeSpan. For example, periods 08:00–10:30 and 13:00–14:15 of that type give 03:45,
        /// and no matching periods give 00:00.
        /// </summary>
        public string GetHours(TimespanType type)
        {
            Func<TimeSpan, OperatedPlantBookingModel.MobileTimesheetPeriod, TimeSpan> TimePeriodAggregator() => (runningTotal, nextPeriod) => runningTotal + (nextPeriod.EndTime - nextPeriod.StartTime);
            // calculate time
            var totalTimeSpan = TimePeriods
                            .Where(a => a.Type == type)
                            .Aggregate(new TimeSpan(), TimePeriodAggregator());


            // The custom format pads hours and minutes to two digits, separated by a literal
            // colon.
            return totalTimeSpan.ToString(@"hh\:mm");
        }

        #endregion

        /// <summary>
        /// One timed span within a booking; its Type decides which GetHours total it counts
        /// towards.
        /// </summary>
        public class MobileTimesheetPeriod
        {
            #region Properties

            public string RecId { get; set; }

            public string OperatedPlantBookingRecId { get; set; }

            public DateTime StartTime { get; set; }

            public DateTime EndTime { get; set; }

            public TimespanType Type { get; set; }

            public bool Overlapping { get; set; }

            #endregion
        }
    }
}
