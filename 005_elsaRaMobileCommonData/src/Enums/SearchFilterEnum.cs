/*
 * Filter codes 0 to 3, where None is the default.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum SearchFilterEnum
    {
        None = 0,
        Active = 1,
        OnHire = 2,
        JobWorkInProgress = 3
    }
}
