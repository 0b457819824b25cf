using System;

namespace elsaRa.Mobile.Common.Support
{
    /// <summary>
    /// Converts time settings between units.
    /// </summary>
    public static class TimeSpanHelper
    {
        /// <summary>
        /// Minutes as seconds, for example 5 gives 300.
        /// </summary>
        public static double ConvertMinutesToSeconds(double minutes)
        {
            return TimeSpan.FromMinutes(minutes).TotalSeconds;
        }
    }
}
