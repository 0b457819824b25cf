using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    /// <summary>
    /// Event for notifying that a service is needed before an item is added to a list
    /// </summary>
    public class AllocationItemServiceNeededEventArgs
    {
        /// <summary>
        /// The array is kept as given, so later changes by the caller show through ServiceLevels.
        /// </summary>
        public AllocationItemServiceNeededEventArgs(string itemNo, string[] serviceLevels)
        {
            ItemNo = itemNo;
            ServiceLevels = serviceLevels;
        }

        /// <summary>
        /// The Id of the item to be serviced
        /// </summary>
        public string ItemNo { get; private set; }

        /// <summary>
        /// Service levels of services that are required
        /// </summary>
        public string[] ServiceLevels { get; private set; }
    }
}
