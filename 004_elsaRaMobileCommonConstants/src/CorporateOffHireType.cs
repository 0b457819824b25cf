/*
 * Three off-hire kinds valued 1, 2 and 4; default(CorporateOffHireType), zero, matches none.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public enum CorporateOffHireType
    {
        GoodsIn = 1,
        OHNC = 2,
        OffHireNote = 4,
    }
}
