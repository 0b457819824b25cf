using System;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Parameter object for xhire.journey.createstockitem legacy transaction class
    /// </summary>
    public class XHireJourneyCreateStockItemParameters
    {
        /// <summary>
        /// The ID (recid) of the journey item from which we want to create our stock item record
        /// </summary>
        public string JourneyItemRecId { get; set; }

        /// <summary>
        /// The date at which the transaction is running
        /// </summary>
        public DateTime DateTimeOfTransaction { get; set; }

        /// <summary>
        /// Name of user assigned to this mobile
        /// </summary>
        public string MobileUser { get; set; }

        /// <summary>
        /// Flag to state if journey item is unique or not
        /// </summary>
        public bool IsJourneyItemUnique { get; set; }

        /// <summary>
        /// Depot of the user logged in when the stock item is created.
        /// </summary>
        public string LoggedInDepot { get; set; }
    }
}
