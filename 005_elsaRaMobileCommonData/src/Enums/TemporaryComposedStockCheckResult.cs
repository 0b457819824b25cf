/*
 * Outcomes of a temporary composed stock check. Values 0 to 5 are explicit, then Available is 6
 * and so on to Success at 15; Available (6) is a different value from StockAvailable (1).
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class TemporaryComposedStockCheckResult
{
    public enum Result
    {
        StockUnavailable = 0,
        StockAvailable = 1,
        StockUnavailableCanOverride = 2,
        StockOnHire = 3,
        UniqueItemAlreadyAllocated = 4,
        StockNotFound = 5,
        Available,
        AvailableOverride,
        NoStockAvailable,
        RoundingError,
        ConnectivityError,
        DatabaseConnnectionError,
        Override,
        NotSerializedTemporaryComposedOrAllocated,
        Failed,
        Success
    }
}
}
