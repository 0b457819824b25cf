/*
 * A single user option, CanSetOrdRevenueAndCost, valued 0, so any unset value equals it.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public enum ElsaRaUserOptions
    {
        CanSetOrdRevenueAndCost = default,
    }
}
