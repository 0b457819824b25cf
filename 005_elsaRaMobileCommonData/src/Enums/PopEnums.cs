/*
 * Item-type codes for two kinds of line. Text is 5 in both enums, but value 1 means Sales in one
 * and Xhire in the other.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public static class PopEnums
    {
        public enum PopFleetItemType
        {
            Hire = 0,
            Sales = 1,
            Text = 5
        }

        public enum PopItemType
        {
            Hire = 0,
            Xhire = 1,
            Group = 2,
            Sale = 3,
            Text = 5,
            Memo = 7,
            Delivery = 9,
            Collection = 10
        }
    }
}
