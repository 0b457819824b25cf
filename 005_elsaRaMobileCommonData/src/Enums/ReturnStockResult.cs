/*
 * Two outcomes: Success as the default 0, and Locked as 1.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum ReturnStockResult
    {
        Success = 0,
        Locked = 1
    }
}
