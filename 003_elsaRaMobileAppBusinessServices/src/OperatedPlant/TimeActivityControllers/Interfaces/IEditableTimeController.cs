/*
 * Combines ITimeController and ITimeSignatureController with activity stop, finish and reset. It
 * adds timesheet period edits that take a period string and return a MobileTimesheetPeriod, while
 * deletion takes the period object.
 */
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.Interfaces;

public interface IEditableTimeController
   : ITimeController
    , ITimeSignatureController
{
    void OnActivityStop();
    void OnActivityFinish();
    void Reset();
    
    MobileTimesheetPeriod UpdateTimeSheetPeriod(string updatedPeriodString);
    MobileTimesheetPeriod AddTimeSheetPeriod(string addedPeriodString);
    void DeleteTimeSheetPeriod(MobileTimesheetPeriod period);
}
