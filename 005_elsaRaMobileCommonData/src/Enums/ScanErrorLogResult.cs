/*
 * Two outcomes: Success as the default 0, and Exception as 1.
 */
using System;

namespace elsaRa.Mobile.CommonData.Enums
{
    public enum ScanErrorLogResult
    {
        Success = 0,
        Exception
    }
}
