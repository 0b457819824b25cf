/*
 * Filter codes 0 to 2, with NoFilter as the default.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum StockItemSearchFilter
    {
        NoFilter = 0,
        Active = 1,
        Unique = 2
    }
}
