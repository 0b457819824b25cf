/*
 * Edits an existing timesheet period in place: the given object is held and its times are copied
 * into the editable fields. AmendTimespan writes back only the start and end and skips the base
 * method, leaving RecId and type unchanged.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.Timespan
{
    public class EditTimespanController : TimespanControllerBase
    {
        public EditTimespanController(IAppServices session, MobileTimesheetPeriod timespan) : base(session, timespan.StartTime)
        {
            MobileTimesheetPeriod = timespan;
            NewStartDate = timespan.StartTime;
            NewEndDate = timespan.EndTime;
        }

        public override void AmendTimespan()
        {
            MobileTimesheetPeriod.StartTime = NewStartDate;
            MobileTimesheetPeriod.EndTime = NewEndDate;
        }
    }
}
