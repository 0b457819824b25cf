using System;

namespace elsaRa.Mobile.AppBusinessServices.OperatedPlant.MyCalendar
{
    /// <summary>
    /// A class that retains item data for use within the grid view
    /// </summary>
    public class CalendarDayItem
    {
        /// <summary>
        /// The type of calendar day ie what format does it take
        /// </summary>
        public CalendarDayItemType Type { get; set; }

        /// <summary>
        /// The date of the item
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Any text to display inside of the item
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The different types of calendar items available
        /// </summary>
        public enum CalendarDayItemType
        {
            /// <summary>
            /// The numeric values are given explicitly so that anything storing or comparing them
            /// as integers keeps the same meaning if members are reordered.
            /// </summary>
            OtherMonthDay = 0,
            SelectedDay = 1,
            EmptyDay = 2,
            Absence = 3,
            Job = 4,
            /// <summary>
            /// A day with both an absence and a job uses this single combined type, not two
            /// separate items.
            /// </summary>
            AbsenceAndJob = 5,
            /// <summary>
            /// Header items label the grid and do not stand for a date.
            /// </summary>
            Header = 6
        }

    }
}
