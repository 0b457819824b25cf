/*
 * Holds one fitter booking, covering the job, account, delivery contact details, scheduling fields
 * and progress flags. Its items are loaded separately and are not stored as a column.
 * GetPriorityText goes from the items to each item's faults and counts the faults at each priority
 * for display. Items and every item's Faults list must therefore be filled before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.Models
{
    public class FitterBooking : elsaRa.Mobile.CommonData.Models.ModelBase
    {
        public FitterBooking() { }

        [Collation("nocase")]
        public string JobNo { get; set; }

        [Collation("nocase")]
        public string Account { get; set; }

        [Collation("nocase")]
        public string AccountName { get; set;}

        [Collation("nocase")]
        public string DeliveryAddress { get; set; }

        [Collation("nocase")]
        public string DeliveryContact { get; set; }

        [Collation("nocase")]
        public string DeliveryTelephone { get; set; }

        [Collation("nocase")]
        public string OrderedBy { get; set; }

        [Collation("nocase")]
        public string InternalMemo { get; set; }

        [Collation("nocase")]
        public string Depot { get; set; }

        [Collation("nocase")]
		public string ContractNo { get; set; }

        [Collation("nocase")]
		public string HireDepot { get; set; }

        [Collation("nocase")]
		public string Username { get; set; }

        [Collation("nocase")]
		public string BookingRecId { get; set; }

        public DateTime BookingDate { get; set; }

        public int OrderIndex { get; set; }

        [Collation("nocase")]
		public string JobDetail { get; set; }

        public DateTime? OnSiteTime { get; set; }

        public bool Complete { get; set; }

        public bool InProgress { get; set; }

        public bool OnSite { get; set; }

        /// <summary>
        /// RowVersion is stored as a plain long, and nothing in this class sets or compares it.
        /// </summary>
        public long RowVersion { get; set; }

        /// <summary>
        /// Number can only be assigned from code inside this assembly.
        /// </summary>
        public int Number { get; internal set; }

        [Ignore]
        public List<FitterBookingItem> Items { get; set; }

        public string GetPriorityText()
        {
            // Each count flattens every item's faults again and filters by one priority. A null
            // Items list, or a null Faults list on any item, throws instead of counting zero.
            var emergency = this.Items.SelectMany(x => x.Faults).Count(x => x.Priority == FitterBookingItemFault.PriorityCode.Emergency);
            var urgent = this.Items.SelectMany(x => x.Faults).Count(x => x.Priority == FitterBookingItemFault.PriorityCode.Urgent);
            var routine = this.Items.SelectMany(x => x.Faults).Count(x => x.Priority == FitterBookingItemFault.PriorityCode.Routine);

            // Example: two items whose faults are Emergency, Routine and Routine give
            // "<Emergency>: 1 <Urgent>: 0 <Routine>: 2".
            return string.Format("{0}: {1} {2}: {3} {4}: {5}", new object[]{ Strings.Emergency, emergency, Strings.Urgent, urgent, Strings.Routine, routine });
        }
    }
}
