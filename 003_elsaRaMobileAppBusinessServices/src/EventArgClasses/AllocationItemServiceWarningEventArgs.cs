using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.EventArgClasses
{
    /// <summary>
    /// Event args for indicating that an item needs ot be serviced before being added to a list /// </summary>
    public class AllocationItemServiceWarningEventArgs : AllocationItemServiceNeededEventArgs
    {
        #region Constructors

        /// <summary>
        /// Adds per-service warning details and the postback the handler answers through, on top of
        /// the item and its levels.
        /// </summary>
        public AllocationItemServiceWarningEventArgs(
            string itemNo,
            string[] serviceLevels,
            IEnumerable<MessageComponent> messageComponents, IControllerPostBack postBack)
            : base(itemNo, serviceLevels)
        {
            MessageComponents = messageComponents;
            this.postBack = postBack;
        }
        #endregion
        #region Properties

        public IEnumerable<MessageComponent> MessageComponents { get; set; }
        public IControllerPostBack postBack { get; set; }

        #endregion
        /// <summary>
        /// Decribes the information required for the warning message component of the event
        /// </summary>
        public class MessageComponent
        {
            public string Name { get; set; }

            /// <summary>
            /// Days until the named service falls due, shown in the warning message.
            /// </summary>
            public int DaysTillDue { get; set; }
        }
    }
}
