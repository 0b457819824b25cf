/*
 * Numbered from 1, so the default value 0 matches no named result.
 */
namespace elsaRa.Mobile.AppBusinessServices.Enums
{
    public enum SignatureValidation
    {
        NoSignature = 1,
        NoPrintedName = 2,
        NoAcceptedDays = 3,
        OverlappingTimeSpans = 4,
        Success = 5
    }
}
