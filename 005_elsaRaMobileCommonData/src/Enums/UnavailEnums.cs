/*
 * UnavailType starts at 1, so its default 0 has no name. ReturnDateFixed maps No to 0 and Yes to
 * 1.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public static class UnavailEnums
    {
        public enum UnavailType
        {
            PeriodOfUnavailability = 1,
            Repair = 2,
            Service = 3,
            ComposedItem = 6,
            InTransit = 9
        }

        public enum ReturnDateFixed
        {
            No,
            Yes
        }
    }
}
