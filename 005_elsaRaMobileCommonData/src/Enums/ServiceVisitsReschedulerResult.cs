/*
 * Rescheduler outcomes numbered 0 to 8. Success 0 is the default, and ErrorExecutingWebService
 * comes last at 8.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum ServiceVisitsReschedulerResult
    {
        Success = 0,
        NoRouteHeaderForTodaysDate,
        RouteHeaderNotDownloaded,
        MissingRouteHeaderParameter,
        MissingSequenceGroupParameter,
        CannotFindRouteItem,
        MissingRouteItemParameter,
        CannotFindContServicing,
        ErrorExecutingWebService
    }
}
