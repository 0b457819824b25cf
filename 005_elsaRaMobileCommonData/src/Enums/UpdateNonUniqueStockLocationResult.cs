/*
 * Outcomes with explicit values 0 to 4, where Success is 0 and the default.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UpdateNonUniqueStockLocationResult
    {
        Success = 0,
        StockDepotsDoesNotExist = 1,
        ItemNumberParameterMissing = 2,
        LocationParameterMissing = 3,
        DepotParameterMissing = 4
    }
}
