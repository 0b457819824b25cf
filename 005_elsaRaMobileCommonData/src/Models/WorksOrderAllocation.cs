/*
 * Maps one allocation line of a works order to a SQLite row, tied to its order by JobNo; the
 * nested enums give its kind of line and its progress.
 */
using SQLite;
using System;

namespace elsaRa.Mobile.CommonData.Models
{
    public class WorksOrderAllocation : ModelBase
    {
        /// <summary>
        /// Unallocated is -1, so the default value 0 is Entered, not Unallocated; later members run
        /// Allocated 1 to Delivered 4, then Completed 10, Issue 12, pending 13, Outstanding 14 and
        /// OnJobSheet 15, with Closed sharing 10 with Completed.
        /// </summary>
        public enum StatusEnum
        {
            Unallocated = -1,
            Entered,
            Allocated,
            Received,
            WIP,
            Delivered,
            Completed = 10,
            Issue = 12,
            pending,
            Outstanding,
            OnJobSheet,
            Closed = Completed
        }

        /// <summary>
        /// No member is 0, so a new allocation's Type holds an unnamed value until set; Lease is 11
        /// and Sale 12, and the aliases share numbers with Text, PartRequest and Materials.
        /// </summary>
        public enum TypeEnum
        {
            Materials = 1,
            Labour = 2,
            Text = 3,
            Group = 4,
            PartRequest = 5,
            ItemNo = 10,
            Lease,
            Sale,
            Item = 14,
            ManualCharge = Text,
            Request = PartRequest,
            Part = PartRequest,
            PartsRequest = PartRequest,
            Line = Text,
            Stock = Materials
        }

        [Collation("nocase")]
        public string JobNo { get; set; }
        [Collation("nocase")]
        public string ItemNo { get; set; }
        [Collation("nocase")]
        public string Description { get; set; }
        [Collation("nocase")]
        public string Depot { get; set; }
        public TypeEnum Type { get; set; }
        public StatusEnum Status { get; set; }

        public double Qty { get; set; }

        public double ToFollow { get; set; }

        public bool IsRechargeable { get; set; }
        public bool Issued { get; set; }
        [Collation("nocase")]
        public string InspRECID { get; set; }
        [Collation("nocase")]
        public string InspPARITEM { get; set; }
        public bool FromTemplate { get; set; }

        public string PONumber { get; set; }

        public double QtyBack { get; set; }
        public bool MobileRequest { get; set; }
    }

}
