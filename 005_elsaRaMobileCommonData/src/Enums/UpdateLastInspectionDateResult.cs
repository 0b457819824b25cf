/*
 * Success is 0 and the default; UserNotFound is 1.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UpdateLastInspectionDateResult
    {
        Success = 0,
        UserNotFound
    }
}
