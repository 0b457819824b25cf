/*
 * Types for WrkTrans entries: Parts 1 to Group 4, then Delivery 9 and Collection 10, leaving 5 to
 * 8 unnamed.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class WrkTransEnum
    {
        public enum Type
        {
            Parts = 1,
            Labour = 2,
            Misc = 3,
            Group = 4,
            Delivery = 9,
            Collection = 10
        }
    }
}
