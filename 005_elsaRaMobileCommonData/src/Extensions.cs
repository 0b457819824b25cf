/*
 * Extension helpers that move between nullable decimals, doubles, ints, bools and nullable dates,
 * mostly mapping null to zero or null.
 */
using System;

namespace elsaRa.Mobile.CommonData
{
    public static class Extensions
    {
        public static decimal CastToNonNullDecimal(this decimal? input)
        {
            return input ?? default;
        }

        public static double CastToDouble(this decimal? input)
        {
            return input.HasValue == false ? 0 : (double)input.Value;
        }

        public static double CastToDouble(this decimal input)
        {
            return (double) input;
        }

        public static int CastToInt(this decimal? input)
        {
            // Truncates toward zero, so 2.9 becomes 2. A value outside int range throws
            // OverflowException.
            return input.HasValue == false ? 0 : (int)input.Value;
        }

        public static bool IsTrue(this decimal? input)
        {
            // Only exactly 1 counts as true. Null, 0 and 2 all give false.
            return input == 1;
        }

        public static decimal? BoolToDecimal(this bool? input)
        {
            return input.HasValue ? (input.Value ? 1 : 0) : (decimal?)null;
        }

        public static decimal? BoolToDecimal(this bool input)
        {
            return input ? 1 : 0;
        }

        public static DateTime? NullValidated(this DateTime? input)
        {
            // The fixed date 1899-12-30 is returned as null. Any other value, including null,
            // passes through unchanged.
            return input == new DateTime(1899, 12, 30) ? null : input;
        }

        public static DateTime GetAsDate(this DateTime? input, string propName)
        {
            // Drops the time of day, so 14:30 on a day becomes midnight of that day. A null input
            // throws through GetAsDateTime.
            return input.GetAsDateTime(propName).Date;
        }

        public static DateTime GetAsDateTime(this DateTime? input, string propName)
        {
            if (!input.HasValue)
            {
                // The property name becomes the exception message, so the caller can tell which
                // field was missing.
                throw new NullReferenceException(propName);
            }

            return input.Value;
        }
    }
}
