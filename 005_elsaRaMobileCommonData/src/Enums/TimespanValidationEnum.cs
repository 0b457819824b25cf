/*
 * Results of validating a start and end time pair. Only five numbers exist, 0 to 4, and every
 * other name aliases one of them, so ExceededMaximumValue and EndDateTimeAfterAllowed both equal
 * InvalidEndDate (2).
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class TimespanValidationEnum
{
    public enum TimespanValidation
    {
        Valid = 0,
        InvalidStartDate = 1,
        InvalidEndDate = 2,
        EndDateBeforeStardDate = 3,
        ExceededMinimumValue = InvalidStartDate,
        ExceededMaximumValue = InvalidEndDate,
        EndTimeNotValid = EndDateBeforeStardDate,
        NoError = Valid,
        StartAndEndTimesIdentical = 4,
        EndDateTimeAfterAllowed = InvalidEndDate,
        StartDateBeforeAllowed = InvalidStartDate
    }
}
}
