/*
 * Exposes one shared static DateTime, built once from fixed year, month and day values, with zero
 * time and unspecified kind.
 */
using System;

namespace elsaRa.Mobile.CommonData.Enums
{
    public static class NullDate
    {
        public static DateTime nullDate = new DateTime(1899, 12, 30);
    }
}
