/*
 * Sort direction, where Ascending is the default 0 and Descending is 1.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum SortEnum
    {
        Ascending = 0,
        Descending = 1
    }
}
