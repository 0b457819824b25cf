/*
 * Holds one internal timesheet entry for a Username, with its date and what it was booked against,
 * as JobType selects: ContNo, SalesOrderNo, ItemNo or Employee. It also carries cost group, cost,
 * notes, signature bytes, completion, and start and end times from which Hours is derived.
 */
using System;
using SQLite;

namespace elsaRa.Mobile.Core.Models
{
	public class QTimesheetsInternalJob : elsaRa.Mobile.CommonData.Models.ModelBase
	{
		public enum JobTypeEnum
		{
			Contract,
			SalesOrder,
			Item,
			Employee
		}

		public DateTime Date { get; set; }

		[Collation("nocase")]
		public string ContNo { get; set; }

		[Collation("nocase")]
		public string SalesOrderNo { get; set; }
		
		[Collation("nocase")]
		public string CostGroup { get; set; }
		
		public double Cost { get; set; }
		
		[Collation("nocase")]
		public string Notes { get; set; }
		
		public byte[] Signature { get; set; }
		
		public bool Complete { get; set; }
		
		public JobTypeEnum JobType { get; set; }
		
		[Collation("nocase")]
		public string ItemNo { get; set; }
		
		[Collation("nocase")]
		public string Employee { get; set; }
		
		[Collation("nocase")]
		public string Username { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        /// <summary>
        /// Hours is computed, not stored. It is zero while either time is still DateTime.MinValue.
        /// Example: 08:30 to 12:00 gives 3.5, and an end before the start gives a negative value.
        /// </summary>
        [Ignore]
        public double Hours
        {
            get
            {
                return this.StartTime == DateTime.MinValue || this.EndTime == DateTime.MinValue
                    ? 0
                    : (this.EndTime - this.StartTime).TotalHours;
            }
        }
	}
}
