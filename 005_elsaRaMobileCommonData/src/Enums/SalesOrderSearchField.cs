/*
 * Fields to search sales orders on, numbered 0 to 5 from OrderNo.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum SalesOrderSearchField
    {
        OrderNo = 0,
        Account,
        AccountName,
        SalesPersonCode,
        SalesPersonName,
        OrderedBy
    }
}
