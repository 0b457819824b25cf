/*
 * Outcomes numbered 0 to 4, with Failed last at 4.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum UpdateStockTakeResult
    {
        Success = 0,
        NoItemsFound,
        InvalidParamValue,
        NoCount,
        Failed
    }
}
