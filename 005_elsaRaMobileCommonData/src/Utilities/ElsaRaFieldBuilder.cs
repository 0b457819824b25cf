/*
 * Formats the current local time as a second-precision timestamp string.
 */
using System;

namespace elsaRa.Mobile.CommonData.Utilities
{
    public static class ElsaRaFieldBuilder
    {
        public static String GetCorporateSID()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
