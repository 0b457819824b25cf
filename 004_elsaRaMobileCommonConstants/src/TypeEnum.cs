/*
 * A single type value, Exchange, set to 5; default(TypeEnum), zero, has no name.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public enum TypeEnum
    {
        Exchange = 5
    }
}
