/*
 * Five outcomes numbered 0 to 4 by position, with Success as the default.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UpdateOhInfoMobilePendingFlagResult
    {
        Success = 0,
        MissingRecIds,
        OhinfoMobileRecordDoesNotExist,
        MissingJourneyNoParam,
        JourneyItemDoesNotExist
    }
}
