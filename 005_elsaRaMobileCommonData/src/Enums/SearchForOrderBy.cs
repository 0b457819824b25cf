/*
 * Sort keys, where StockNo and ContractNumber count on as 3 and 4.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum SearchForOrderBy
    {
        None = 0,
        ItemNo = 1,
        Barcode = 2,
        StockNo,
        ContractNumber
    }
}
