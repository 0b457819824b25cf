/*
 * Explicit outcomes 0 to 3, with Success as the default 0.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UpdateUniqueStockLocationResult
    {
        Success = 0,
        ItemDoesNotExist = 1,
        ItemNumberParameterMissing = 2,
        LocationParameterMissing = 3
    }
}
