/*
 * Outcome codes numbered by position from Success 0 to TestsOutstanding 19, so inserting a member
 * renumbers every member after it.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum SaveExtendedTestResult
    {
        Success = 0,
        MissingJobNo,
        CannotFindJob,
        MissingJobitemRecid,
        CannotFindJobItem,
        MissingDepot,
        MissingTestcode,
        MissingLinkRecid,
        MissingMobileRecid,
        MissingTestResRecid,
        CannotFindTDSettings,
        RemoveUserFromTest,
        CannotFindJobItemTest,
        UnableToReturnStock,
        UnableToFindItemInStock,
        ItemNotAvailableFromStockCheck,
        /// <summary>
        /// ServiceRecordNotFound through TestsOutstanding are 16 to 19 here, but 7 to 10 in
        /// SaveTestResultsResult.
        /// </summary>
        ServiceRecordNotFound,
        InvalidBookOutQuantity,
        InvalidMeterReading,
        TestsOutstanding
    }
}
