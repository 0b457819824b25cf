/*
 * Builds a new timesheet period whose type the user picks by index; both new times start at the
 * constructor's date.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using System;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.Timespan
{
    public class AddTimespanController : TimespanControllerBase
    {
        private int typeIndex;

        public AddTimespanController(IAppServices session, DateTime date) : base(session, date)
        {
            NewStartDate = date;
            NewEndDate = date;
        }

        /// <summary>
        /// Cast directly to TimespanType in AmendTimespan, so the index must match the enum's
        /// numeric values. Setting the same value raises no change notification.
        /// </summary>
        public int TypeIndex
        {
            get => typeIndex;
            set
            {
                if (value == typeIndex)
                {
                    return;
                }

                typeIndex = value;
                RaisePropertyChanged(() => TypeIndex);
            }
        }

        /// <summary>
        /// The base sets the times and a dummy RecId first, then the type is applied.
        /// </summary>
        public override void AmendTimespan()
        {
            base.AmendTimespan();
            MobileTimesheetPeriod.Type = (TimespanType)TypeIndex;
        }
    }
}
