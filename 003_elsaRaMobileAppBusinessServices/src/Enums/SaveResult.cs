/*
 * Location save outcomes, nested inside the Locations class.
 */
namespace elsaRa.Mobile.AppBusinessServices.Enums
{
    public static class Locations
    {
        public enum SaveResult
        {
            Success,
            InvalidLocation,
            Failed,
            FailedATST
        }
    }
}
