/*
 * The default 0 is MissingStockItemNo. Success is 7, with Ok and ValidRequest as aliases.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UnavailabilityRequestResult
    {
        MissingStockItemNo = 0,
        InvalidStartDate,
        InvalidEndDate,
        InvalidStartTime,
        InvalidEndTime,
        EndDateIsBeforeStartDate,
        EndTimeIsBeforeStartTime,
        Success,
        /// <summary>
        /// NewDateError and TimeError alias RequestEndTimeLaterThanStart, whose value 8 is given
        /// further down.
        /// </summary>
        NewDateError = RequestEndTimeLaterThanStart,
        TimeError = RequestEndTimeLaterThanStart,
        Ok = Success,
        RequestEndTimeLaterThanStart = 8,
        RequestDatesClash = 9,
        ValidRequest = Success
    }
}
