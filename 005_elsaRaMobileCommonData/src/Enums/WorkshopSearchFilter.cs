/*
 * After GroupAllocationsFilter 4, NotComplete and Tuned count on as 5 and 6.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum WorkshopSearchFilter
    {
        NoFilter = 0,
        ActiveFilter = 1,
        WIPFilter = 2,
        GroupAllocationsFilter = 4,
        NotComplete,
        Tuned
    }
}
