/*
 * Holds the saved progress of the booking item screen as a single row. Text ids match without
 * regard to case, and the fault list and loaded job stay out of the table.
 */
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.Core.Workshop.FitterBookings
{
	public class FitterBookingItemFormState: ModelBase
	{
        public FitterBookingItemFormState()
		{
            this.Faults = new List<FitterBookingItemFormStateFault>();
		}

		public enum StateEnum
		{
			NotStarted,
            BookingFaults,
            AllocatingParts,
            AllocatingLabour
		}

		public StateEnum State { get; set; }

        [Collation("nocase")]
		public string JobNo { get; set; }

        [Collation("nocase")]
		public string BookingItemRecId { get; set; }

        /// <summary>
        /// The controller stores these in their own table through SaveState and reads them back in
        /// Initialize.
        /// </summary>
        [Ignore]
        public List<FitterBookingItemFormStateFault> Faults { get; set; }

        [Ignore]
        public WorksOrder Job { get; internal set; }

        [Collation("nocase")]
        public string JobItemRecId { get; internal set; }

        [Collation("nocase")]
        public string ItemNo { get; internal set; }

        [Collation("nocase")]
        public string BookingDepot { get; internal set; }
	}
}
