/*
 * Stores one push message: sender and recipient, type, target, parameters, a timestamp for each
 * stage and the current status. It turns the type, target and status into display text. The three
 * Get methods are independent lookups over the stored fields. Each falls back to an empty string,
 * or a dash for the target, when a value has no display form.
 */
using System;
using SQLite;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.Models
{
    public class PushMessage : elsaRa.Mobile.CommonData.Models.ModelBase
    {
        /// <summary>
        /// Explicit numbers fix the stored value of each type. StockAssignedToUser, Chat, All and
        /// Accessories have no label in GetTypeName, which returns an empty string for them.
        /// </summary>
        public enum MessageTypeEnum
        {
            HOPAssignedToUser = 0,
            SOPAssignedToUser = 1,
            WOPAssignedToUser = 2,
            DeliveryAssignedToUser = 3,
            CollectionAssignedToUser = 4,
            ExchangeAssignedToUser = 5,
            StockAssignedToUser = 6,
            Chat = 7,
            FitterBooking = 8,
            MessageReassigned = 9,
            All = 10,
            Journey = 11,
            ContractSignature = 12,
            SalesSignature = 13,
            OffHireSignature = 14,
            DepotTransfer = 15,
            DepotTransferAllocation = 16,
            Accessories = 17,
        }

        public enum MessageStatus
        {
            Sent = 0,
            Recieved = 1,
            Read = 2,
            Accepted = 3,
            Declined = 4,
            Completed = 5,
            SetOff = 6,
            Arrived = 7,
            /// <summary>
            /// Received is an alias with the same value as Recieved (1), so both names compare
            /// equal and a switch may list only one of them.
            /// </summary>
            Received = Recieved,
            /// <summary>
            /// New and every later status have no label in GetStatusName and display as an empty
            /// string.
            /// </summary>
            New = 8,
            Held = 9,
            BatchSend = 10,
            Outstanding = 11,
            Unsuccessful = 12
        }

        [Collation("nocase")]
        public string ServerId { get; set; }

        [Collation("nocase")]
        public string From { get; set; }

        [Collation("nocase")]
        public string To { get; set; }

        public MessageTypeEnum Type { get; set; }

        [Collation("nocase")]
        public string Target { get; set; }

        [Collation("nocase")]
        public string Parameters { get; set; }

        [Collation("nocase")]
		public string Description { get; set; }

        /// <summary>
        /// The stage timestamps are not nullable, so a stage never reached holds DateTime.MinValue
        /// unless the creator sets something else.
        /// </summary>
        public DateTime Sent { get; set; }

        public DateTime Read { get; set; }

        public DateTime Recieved { get; set; }

        public DateTime SetOff { get; set; }

        public DateTime Arrived { get; set; }

        public MessageStatus Status { get; set; }

        public string SerializedPushMessageItems { get; set; }

        public string ContractTheirRef { get; set; }

        public string ContractAcctName { get; set; }

        /// <summary>
        /// Maps Type to a resource label, and an empty string marks a type with no label.
        /// </summary>
        public string GetTypeName()
        {
            switch (this.Type)
            {
                case MessageTypeEnum.HOPAssignedToUser: return Common.Resources.Strings.HireAllocation;
                case MessageTypeEnum.SOPAssignedToUser: return Common.Resources.Strings.SalesOrder;
                case MessageTypeEnum.WOPAssignedToUser: return Common.Resources.Strings.WorkshopJob;
                case MessageTypeEnum.DeliveryAssignedToUser: return Common.Resources.Strings.Delivery;
                case MessageTypeEnum.CollectionAssignedToUser: return Common.Resources.Strings.Collection;
                case MessageTypeEnum.ExchangeAssignedToUser: return Common.Resources.Strings.Exchange;
                case MessageTypeEnum.FitterBooking: return Common.Resources.Strings.FitterBooking;
                case MessageTypeEnum.MessageReassigned: return Common.Resources.Strings.MessageReassigned;
                case MessageTypeEnum.Journey: return Strings.Journey;
                case MessageTypeEnum.ContractSignature:
                case MessageTypeEnum.SalesSignature:
                // The contract, sales and off-hire signature types all share the one
                // over-the-counter signature label.
                case MessageTypeEnum.OffHireSignature: return Strings.OverTheCounterSignature;
                case MessageTypeEnum.DepotTransfer: return Common.Resources.Strings.DepotTransfer;
                case MessageTypeEnum.DepotTransferAllocation: return Common.Resources.Strings.DepotTransferAllocation;
                default: return string.Empty;
            }
        }
		
		/// <summary>
		/// Reassignment and fitter booking messages show "-" instead of Target. Other types return
		/// Target as stored, which may be null.
		/// </summary>
		public string GetTargetText()
		{
            if (this.Type == MessageTypeEnum.MessageReassigned || this.Type == MessageTypeEnum.FitterBooking)
			{
                return "-";
			}
			
			return this.Target;
		}

        /// <summary>
        /// Starts from an empty string, so any status without a case below, from New onwards, gives
        /// no text.
        /// </summary>
        public string GetStatusName()
        {
            string statusText = string.Empty;

            switch (this.Status)
            {
                case MessageStatus.Sent: statusText = Common.Resources.Strings.Sent; break;
                case MessageStatus.Recieved: statusText = Common.Resources.Strings.Received; break;
                case MessageStatus.Read: statusText = Common.Resources.Strings.Read; break;
                case MessageStatus.Accepted: statusText = Common.Resources.Strings.Accepted; break;
                case MessageStatus.Completed: statusText = Common.Resources.Strings.Completed; break;
                case MessageStatus.Declined: statusText = Common.Resources.Strings.Declined; break;
                case MessageStatus.SetOff: statusText = Common.Resources.Strings.SetOff; break;
                case MessageStatus.Arrived: statusText = Common.Resources.Strings.Arrived; break;
            }

            return statusText;
        }

        public PushMessage() { }
    }
}
