/*
 * Declares read-only access to the operated plant booking and an ObservableCollection of timesheet
 * periods, so bound views are notified of additions and removals.
 */
using elsaRa.Mobile.CommonData.Models;
using static elsaRa.Mobile.CommonData.Models.OperatedPlantBookingModel;
using System.Collections.ObjectModel;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.TimeActivityControllers.Interfaces;

public interface ITimeController
{
    OperatedPlantBookingModel Booking { get; }
    ObservableCollection<MobileTimesheetPeriod> TimesheetPeriods { get; }
}
