/*
 * Shared base for screens that add or edit one timesheet period. It holds bindable new start and
 * end times and validates them against a window around a reference date. Subclasses set the times,
 * callers check AreNewDateTimesValid, and AmendTimespan then copies the times into
 * MobileTimesheetPeriod.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Utilities;
using System;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.Timespan
{
    public abstract class TimespanControllerBase : ViewModelBase, IMVVMController
    {
        private DateTime newStartDate;
        private DateTime newEndDate;

        /// <summary>
        /// Starts as a fresh period; the edit controller replaces it with the period being edited.
        /// </summary>
        public MobileTimesheetPeriod MobileTimesheetPeriod { get; set; } = new MobileTimesheetPeriod();

        protected TimespanControllerBase(IAppServices session, DateTime date)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            Date = date;
        }

        public IAppServices Session { get; set; }

        protected DateTime Date { get; set; }

        /// <summary>
        /// Overwrites RecId with a dummy value derived from the product type, so an existing
        /// period's RecId would be replaced; EditTimespanController does not call this.
        /// </summary>
        public virtual void AmendTimespan()
        {
            MobileTimesheetPeriod.StartTime = NewStartDate;
            MobileTimesheetPeriod.EndTime = NewEndDate;
            MobileTimesheetPeriod.RecId = Support.GetDummyRecId(Session.AppSettings.ProductType);
        }

        public void Initialise()
        {
        }

        public DateTime NewStartDate
        {
            get => newStartDate;
            set
            {
                newStartDate = value;
                RaisePropertyChanged(() => NewStartDate);
            }
        }

        public DateTime NewEndDate
        {
            get => newEndDate;
            set
            {
                newEndDate = value;
                RaisePropertyChanged(() => NewEndDate);
            }
        }

        /// <summary>
        /// Checks run in order: start before the minimum, end after the maximum, then end before
        /// start. Equal start and end pass. For a Date anywhere on day D, the window runs from
        /// 00:00 on D-1 to 00:00 on D+1 inclusive.
        /// </summary>
        public TimespanValidationEnum.TimespanValidation AreNewDateTimesValid()
        {
            DateTime minDatetime = GetMinimumDateTime();
            DateTime maxDatetime = GetMaximumDateTime();

            if (newStartDate < minDatetime)
            {
                return TimespanValidationEnum.TimespanValidation.ExceededMinimumValue;
            }
            if (newEndDate > maxDatetime)
            {
                return TimespanValidationEnum.TimespanValidation.ExceededMaximumValue;
            }
            if (NewEndDate < NewStartDate)
            {
                return TimespanValidationEnum.TimespanValidation.EndTimeNotValid;
            }
            return TimespanValidationEnum.TimespanValidation.NoError;
        }

        /// <summary>
        /// Drops the time of Date and steps back one day; for example, Date at 14:30 on day D gives
        /// 00:00 on D-1.
        /// </summary>
        public DateTime GetMinimumDateTime()
        {
            var date = new DateTime(Date.Year, Date.Month, Date.Day, 0, 0, 0);
            var dateRange = date.AddDays(-1.0);
            return dateRange;
        }

        /// <summary>
        /// The same midnight of Date moved forward one day, so an end at exactly 00:00 on D+1 is
        /// still allowed.
        /// </summary>
        public DateTime GetMaximumDateTime()
        {
            var date = new DateTime(Date.Year, Date.Month, Date.Day, 0, 0, 0);
            var dateRange = date.AddDays(1.0);
            return dateRange;
        }
    }
}
