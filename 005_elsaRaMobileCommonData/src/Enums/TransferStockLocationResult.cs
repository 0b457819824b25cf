/*
 * Outcomes 0 to 3, with Success as the default 0.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum TransferStockLocationResult
    {
        Success = 0,
        CurrentLocationParameterMissing,
        NewLocationParameterMissing,
        DepotParameterMissing
    }
}
