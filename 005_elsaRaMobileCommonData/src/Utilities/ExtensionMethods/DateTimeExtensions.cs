/*
 * Date helpers that round ticks down, put a parsed hour and minute onto a date, and format a time
 * as hours and minutes.
 */
using System;

namespace elsaRa.Mobile.CommonData.Utilities.ExtensionMethods
{
    public static class DateTimeExtensions
    {
        public static DateTime Truncate(this DateTime date, long resolution)
        {
            // Drops the remainder of ticks modulo resolution and keeps Kind.
            // TimeSpan.TicksPerMinute removes seconds, and a resolution of 0 throws
            // DivideByZeroException.
            return new DateTime(date.Ticks - (date.Ticks % resolution), date.Kind);
        }

        public static DateTime AddOnTheTimeField(this DateTime inputDateTime, string time)
        {
            if (string.IsNullOrWhiteSpace(time))
            {
                return inputDateTime;
            }

            DateTime timePart;
            if (DateTime.TryParse(time, out timePart))
            {
                var day = inputDateTime.Day;
                var month = inputDateTime.Month;
                var year = inputDateTime.Year;

                // Keeps the input's date, takes hour and minute from the parsed text and sets
                // seconds to zero. The new value has Kind Unspecified. Unparseable text returns
                // the input unchanged.
                return new DateTime(year, month, day, timePart.Hour, timePart.Minute, 0);
            }

            return inputDateTime;
        }

        public static string ToHourMinutesTimeString(this DateTime time)
        {
            return time.ToString("HH:mm");
        }
    }
}
