/*
 * Success is 4, so the default value 0 means MissingStockRecord rather than success.
 */
using System;

namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UpdateMeterReadingResult
    {
        MissingStockRecord = 0,
        MissingItemnoParameter = 1,
        MissingUsernameParameter = 2,
        MissingStockMeterParameter = 3,
        Success = 4,
        StockRecordLocked = 5,
        Exception = 6
    };
}
