/*
 * Adds a route header status to RouteHeaderEnums: Pending at 0 and Complete at 40, leaving 1 to 39
 * unnamed.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public partial class RouteHeaderEnums
    {
        public enum RouteHeaderStatus
        {
            Pending = 0,
            Complete = 40
        }
    }
}
