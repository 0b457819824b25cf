/*
 * Filter codes: after PackingFilter = 4, the later members count on as 5, 6 and 7.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum SalesOrderSearchFilter
    {
        NoFilter = 0,
        ActiveFilter = 1,
        GroupFilter = 2,
        PackingFilter = 4,
        ExcludeCompletedOrders,
        ManagedOnly,
        NonFullyPackedOnly
    }
}
