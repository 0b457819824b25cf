/*
 * Holds one fault against a booking item, linked by BookingItemRecId, with its priority, status,
 * fault text and notes.
 */
using SQLite;

namespace elsaRa.Mobile.Core.Models
{
    public class FitterBookingItemFault : elsaRa.Mobile.CommonData.Models.ModelBase
    {
        /// <summary>
        /// Explicit numbers fix the stored value of each priority, and
        /// FitterBooking.GetPriorityText counts faults by these members.
        /// </summary>
        public enum PriorityCode
        {
            Routine = 0,
            Urgent = 1,
            Emergency = 2
        }

        /// <summary>
        /// Statuses are stored as these numbers, so existing members must keep their values.
        /// </summary>
        public enum StatusCode
        {
            Outstanding = 0,
            Complete = 1,
            PartComplete = 2,
            NoFaultFound = 3,
            Cancelled = 4
        }

        public FitterBookingItemFault() { }

        [Collation("nocase")]
        public string BookingItemFaultRecId { get; set; }

        [Collation("nocase")]
        public string BookingItemRecId { get; set; }

        [Collation("nocase")]
        public string JobItemFaultRecId { get; set; }

        public PriorityCode Priority { get; set; }

        public StatusCode Status { get; set; }

        [Collation("nocase")]
        public string FaultText { get; set; }

        [Collation("nocase")]
        public string Notes { get; set; }
    }
}
