/*
 * Four filter choices numbered 0 to 3, with All as the default 0.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum ProjectGroupFilterEnum
    {
        All,

        Contracts,

        Orders,
        PickupForShelfA
    }
}
