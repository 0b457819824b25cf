/*
 * Lists virtual status codes for stock items, each with an explicit value from 0 (Available, also
 * the unset default) up to 700.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public class VirtualStatusEnum
    {
        /// <summary>
        ///     Virtual Status
        /// </summary>
        public enum VirtualStatus
        {
            Available = 0,
            OnHire = 1,
            InRepair = 2,
            InService = 3,
            FirstCheck = 4,
            Allocated = 5,
            WaitingPickUp = 6,
            Inbound = 7,
            Outbound = 8,
            AwaitingOffHire = 9,
            Quarantine = 10,
            /// <summary>
            /// Numbers are sparse: 0 to 10, then 15, 90, 99, 100 to 102, and steps of a hundred
            /// from 200 to 700. A new status needs a number not used here.
            /// </summary>
            AllocatedTransfer = 15,
            InTransit = 90,
            UnAvailable = 99,
            AwaitingRepair = 100,
            AwaitingService = 101,
            AwaitingFirstCheck = 102,
            Sold = 200,
            NonStock = 300,
            Returned = 400,
            Scrapped = 500,
            Lost = 600,
            SubgroupTemplate = 700
        }
    }
}
