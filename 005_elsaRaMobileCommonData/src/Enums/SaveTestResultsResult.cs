/*
 * Outcomes numbered 0 to 16 by position. Several names repeat members of SaveExtendedTestResult
 * with different numbers; for example, TestsOutstanding is 10 here and 19 there.
 */
using System;

namespace elsaRa.Mobile.CommonData.Enums
{
    public enum SaveTestResultsResult
    {
        Success = 0,
        Exception,
        ItemNotFound,
        ItemNotAvailable,
        DepotNotFound,
        CannotBookOutWithOutHistoryRecord,
        TestAlreadyExistsAndCannotBeOverWritten,
        ServiceRecordNotFound,
        InvalidBookOutQuantity,
        InvalidMeterReading,
        TestsOutstanding,
        MissingDepotParam,
        MissingTestCodeParam,
        MissingItemNoParam,
        MissingMobileRecId,
        MissingResults,
        CannotFindCertNo
    }
}
