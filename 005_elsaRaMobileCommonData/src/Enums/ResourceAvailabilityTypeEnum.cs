/*
 * Kinds of resource availability entry, numbered 0 to 4 implicitly, with Holiday as the default.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class ResourceAvailabilityTypeEnum
    {
        public enum Type
        {
            Holiday,
            StatuaryHoliday,
            Sickness,
            Training,
            Miscellaneous
        }
    }
}
