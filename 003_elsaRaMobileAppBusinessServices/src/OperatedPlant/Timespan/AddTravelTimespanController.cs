/*
 * Builds a new timesheet period that is always of Travel type, with both new times starting at the
 * given date. AmendTimespan applies the base times and dummy RecId before fixing the type.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using System;
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.Timespan
{
    public class AddTravelTimespanController : TimespanControllerBase
    {
        public AddTravelTimespanController(IAppServices session, DateTime date) : base(session, date)
        {
            NewStartDate = date;
            NewEndDate = date;
        }

        public override void AmendTimespan()
        {
            base.AmendTimespan();
            MobileTimesheetPeriod.Type = TimespanType.Travel;
        }
    }
}
