/*
 * Explicit outcome codes 0 to 4, so reordering the members keeps each number.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UpdateRouteItemStatusEnum
    {
        Success  = 0,
        ItemNotFound = 1,
        RouteNotFound = 2,
        MissedPreviousService = 3,
        ContServicingNotFound = 4
    }
}
