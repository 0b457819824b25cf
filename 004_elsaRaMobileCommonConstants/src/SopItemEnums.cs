/*
 * Groups two nested sales-order item enums, referenced as SopItemEnums.SopItemStatus and
 * SopItemEnums.SopItemType. Allocated and Hire are 0, their defaults.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public class SopItemEnums
    {
        public enum SopItemStatus
        {
            Allocated = default,
            Issued = 1,
            Invoiced = 2,
            /// <summary>
            /// Quote is 99, leaving 3 to 98 unused in this enum.
            /// </summary>
            Quote = 99
        }

        public enum SopItemType
        {
            Hire = default,
            Xhire = 1,
            SubGroupBooking = 2,
            Sale = 3,
            Document = 4,
            Text = 5,
            Crew = 6,
        }
    }
}
