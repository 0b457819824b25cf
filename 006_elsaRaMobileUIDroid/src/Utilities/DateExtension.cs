/*
 * Treats 30 December 1899, at any time of day, as an empty date.
 */
using System;

namespace elsaRa.Mobile.UI.Droid.Utilities
{
	public static class DateExtension
	{
        public static bool IsDateNull(this DateTime date)
        {
            return date.Day == 30 && date.Month == 12 && date.Year == 1899;
        }
	}
}
