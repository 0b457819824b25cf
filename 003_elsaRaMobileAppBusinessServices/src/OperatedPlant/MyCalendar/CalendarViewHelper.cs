/*
 * Builds the grid of cells for a month calendar view, one row per week with Sunday first.
 * GetItemsForSelectedMonth fills one list in order: seven weekday headers, days of the previous
 * month back to Sunday, every day of the month, then days of the next month up to a full row. It
 * finally marks the cells covered by calendar entries. Each step appends to the shared field, so
 * the order of calls sets the cell positions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.MyCalendar
{
    public class CalendarViewHelper
    {
        /// <summary>
        /// Replaced with a new list on each call, so a list returned earlier is not changed by a
        /// later call.
        /// </summary>
        private List<CalendarDayItem> displayItemsList = new List<CalendarDayItem>();

        public List<CalendarDayItem> GetItemsForSelectedMonth(DateTime selectedDay, List<OperatedPlantMyCalendarListItems> calendarItemsForMonth)
        {
            displayItemsList = new List<CalendarDayItem>();
            GetHeaders();
            GetLeadingDaysBeforeMonth(selectedDay);
            GetTotalDaysInMonth(selectedDay);
            GetLeadingDaysAfterMonth(selectedDay);

            HighlightCalendarItems(calendarItemsForMonth);

            return displayItemsList;
        }

        /// <summary>
        /// DayOfWeek runs from Sunday as 0 to Saturday as 6, so the headers start on Sunday; the
        /// names come from the current culture, but the order does not.
        /// </summary>
        private void GetHeaders()
        {
            var calendarCurrentCulture = CultureInfo.CurrentCulture;

            for (int i = 0; i < 7; i++)
            {
                displayItemsList.Add(new CalendarDayItem() { Text = calendarCurrentCulture.DateTimeFormat.GetAbbreviatedDayName((DayOfWeek) i), Type = CalendarDayItem.CalendarDayItemType.Header });
            }

        }

        /// <summary>
        /// Returns the Sunday on or before the 1st. If the 1st is not a Sunday, the last Sunday of
        /// the previous month is at most six days earlier.
        /// </summary>
        private DateTime GetLastSunday(DateTime firstDayOfMonth)
        {

            if (firstDayOfMonth.DayOfWeek == DayOfWeek.Sunday)
            {
                return firstDayOfMonth;
            }

            DateTime previousMonth = firstDayOfMonth.AddMonths(-1);
            int daysInMonth = DateTime.DaysInMonth(previousMonth.Year, previousMonth.Month);

            for (int i = daysInMonth; i > 0; i--)
            {
                DateTime dateToCheck = new DateTime(previousMonth.Year, previousMonth.Month, i);
                if (dateToCheck.DayOfWeek == DayOfWeek.Sunday)
                {
                    return dateToCheck;
                }
            }

            return firstDayOfMonth;
        }

        /// <summary>
        /// If the 1st is a Wednesday, the gap to the last Sunday is 3 days, so three OtherMonthDay
        /// cells are added, oldest first: that Sunday, Monday and Tuesday. All of them lie in the
        /// Sunday's month, which is why its year and month are used.
        /// </summary>
        private void GetLeadingDaysBeforeMonth(DateTime selectedDay)
        {

            DateTime firstDayOfMonth = new DateTime(selectedDay.Year, selectedDay.Month, 1);

            DateTime lastSunday = GetLastSunday(firstDayOfMonth);
            TimeSpan leadingDays = firstDayOfMonth - lastSunday;

            for (int i = leadingDays.Days; i > 0; i--)
            {
                DateTime date = firstDayOfMonth.AddDays(i * -1);
                displayItemsList.Add(new CalendarDayItem() { Date = new DateTime(lastSunday.Year, lastSunday.Month, date.Day), Text = date.Day.ToString(), Type = CalendarDayItem.CalendarDayItemType.OtherMonthDay });
            }
        }

        /// <summary>
        /// Seven headers keep the count aligned to rows, so the remainder gives the cells missing
        /// from the last row. A 31-day month starting on a Wednesday has 7 + 3 + 31 = 41 cells, and
        /// 41 % 7 = 6, so one cell for day 1 of the next month makes 42; an exact multiple adds
        /// none.
        /// </summary>
        private void GetLeadingDaysAfterMonth(DateTime selectedDay)
        {
            DateTime nextMonth = selectedDay.AddMonths(1);

            int leadingItemsAfter = (7 - displayItemsList.Count % 7) % 7;

            for (int i = 0; i < leadingItemsAfter; i++)
            {
                int typeDay = i + 1;
                displayItemsList.Add(new CalendarDayItem() { Date = new DateTime(nextMonth.Year, nextMonth.Month, typeDay), Text = typeDay.ToString(), Type = CalendarDayItem.CalendarDayItemType.OtherMonthDay });
            }
        }

        /// <summary>
        /// The cell whose day equals selectedDay's day is typed SelectedDay, and every other one
        /// EmptyDay.
        /// </summary>
        private void GetTotalDaysInMonth(DateTime selectedDay)
        {
            //Get all the days for the month we are looking at.
            int total = DateTime.DaysInMonth(selectedDay.Year, selectedDay.Month);

            for (int i = 1; i <= total; i++)
            {
                var item = i != selectedDay.Day ? new CalendarDayItem() {Date = new DateTime(selectedDay.Year, selectedDay.Month, i), Text = i.ToString(), Type = CalendarDayItem.CalendarDayItemType.EmptyDay} :
                    new CalendarDayItem() { Date = new DateTime(selectedDay.Year, selectedDay.Month, i), Text = i.ToString(), Type = CalendarDayItem.CalendarDayItemType.SelectedDay};
                displayItemsList.Add(item);
            }

        }

        /// <summary>
        /// Entries can cover any dates. Days outside the grid are skipped, and days in the leading
        /// or trailing cells keep OtherMonthDay. Each day of an entry looks its cell up by date,
        /// and FindIndex takes the first cell with that date.
        /// </summary>
        private void HighlightCalendarItems(List<OperatedPlantMyCalendarListItems> calendarItemsForMonth)
        {

            //Mark days with calendar items
            //These won't be Off-hires, On-hires, Cancelled bookings
            foreach (var evt in calendarItemsForMonth)
            {
                // Cell dates carry no time, so dt starts at midnight of StartDate's day and the
                // day of EndDate is reached whatever the times of day are.
                DateTime dt = evt.StartDate.Date;

                while (dt <= evt.EndDate)
                {

                    if (displayItemsList.Any(a => a.Date == dt.Date))
                    {
                        int index = displayItemsList.FindIndex(a => a.Date == dt.Date);
                        // Cells typed OtherMonthDay or SelectedDay are left unchanged here.
                        if (displayItemsList[index].Type != CalendarDayItem.CalendarDayItemType.OtherMonthDay && displayItemsList[index].Type != CalendarDayItem.CalendarDayItemType.SelectedDay)
                        {
                            // The first entry found for a cell sets Absence or Job. Any later
                            // entry for a cell already marked Absence, Job or AbsenceAndJob sets
                            // AbsenceAndJob, whatever type that later entry has.
                            if (displayItemsList[index].Type != CalendarDayItem.CalendarDayItemType.Absence && displayItemsList[index].Type != CalendarDayItem.CalendarDayItemType.Job && displayItemsList[index].Type != CalendarDayItem.CalendarDayItemType.AbsenceAndJob)
                            {
                                //Get the first type we find for a date
                                var typeFound = evt.Type == MyCalendarEventType.Type.Absence
                                    ? CalendarDayItem.CalendarDayItemType.Absence
                                    : CalendarDayItem.CalendarDayItemType.Job;

                                displayItemsList[index].Type = typeFound;
                            }
                            else
                            {
                                displayItemsList[index].Type = CalendarDayItem.CalendarDayItemType.AbsenceAndJob;
                            }
                        }
                    }

                    //Make sure to adjust the current date to move to the next day
                    dt = dt.AddDays(1);
                }
            }


        }
    }
}
