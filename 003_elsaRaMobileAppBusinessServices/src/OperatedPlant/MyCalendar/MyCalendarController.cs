/*
 * Sets up the calendar view model. Session is assigned before SelectedDate because setting
 * SelectedDate to today, which differs from the default value, runs LoadCalendarItems through
 * Session straight away. Initialise empties MonthItems.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.MyCalendar
{
    public class MyCalendarController : MyCalendarControllerBindings, IMVVMController
    {
        public MyCalendarController(IAppServices session)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));

            SelectedDate = DateTime.Today;
        }

        public void Initialise()
        {
           MonthItems = new System.Collections.Generic.List<CommonData.Models.OperatedPlantMyCalendarListItems>();
        }
    }
}
