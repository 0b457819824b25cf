/*
 * Describes one works order header as a SQLite row: account, manager, delivery and collection
 * addresses and contacts, proof-of-delivery details, and a status and type. Its items, final
 * inspections and attached documents are kept in lists marked Ignore, so they are not stored in
 * this table and whatever loads or saves the order must handle them separately. Status and Type
 * are nested enums whose many aliases share numbers with earlier members.
 */
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using SQLite;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    public class WorksOrder : ModelBase
    {

        /// <summary>
        /// Both lists are started empty by their initializers rather than by the constructor, so
        /// they are never null on a new instance.
        /// </summary>
        [Ignore]
        public List<WorksOrderFinalInspection> WorksOrderFinalInspections { get; set; } = new List<WorksOrderFinalInspection>();

        [Ignore]
        public List<AttachedDocuments> WorksOrderAttachedDocuments { get; set; } = new List<AttachedDocuments>();

        /// <summary>
        /// Members take numbers by position from Estimate 0 to Planned 31, with Abandoned pinned at
        /// 9 where it already falls. The aliases at the end reuse those numbers: Quote and Pending
        /// are 1 like Entered, JobOpen 2 like Authorised, WorksOrderOpen 3, WorksOrderComplete and
        /// InProgress 4 like WIP, WSAllocationsIssued, Pick and ManagerCreated 5 like
        /// WaitingReturn, and Completed 8 like Complete. A stored 1 therefore cannot be told apart
        /// as Entered or Quote, ToString on it may give either name, and a switch cannot list both
        /// as cases.
        /// </summary>
        public enum StatusEnum
        {
            Estimate,
            Entered,
            Authorised,
            WaitingParts,
            WIP,
            WaitingReturn,
            WaitingPricing,
            WaitingInvoice,
            Complete,
            Abandoned = 9,
            Invoiced,
            Provisional,
            Open,
            Hired,
            AllocatedOut,
            Issued,
            SoftClosed,
            HardClosed,
            FitterComplete,
            OfficeComplete,
            New,
            Tuned,
            NotStarted,
            Preview,
            Despatched,
            Returned,
            NotSet,
            Active,
            Restore,
            Closed,
            Cancelled,
            Planned,
            Completed = Complete,
            Quote = 1,
            JobOpen = 2,
            WorksOrderOpen = 3,
            WorksOrderComplete = 4,
            WSAllocationsIssued = 5,
            Pick = WSAllocationsIssued,
            ManagerCreated = WSAllocationsIssued,
            Pending = Quote,
            InProgress = WIP
        }

        /// <summary>
        /// Numbered by position from NotSet 0; Abandoned is set to 9 and AccountRepair to 24, so no
        /// member has 6, 7, 8 or 23, and later members run on to Collection 37. Normal is 0,
        /// TemplateJob 3, JobBreakdown 4 and CustomerItem 34, sharing with NotSet, Template,
        /// Breakdown and Workshop. Inserting a member shifts the numbers of those after it.
        /// </summary>
        public enum TypeEnum
        {
            NotSet,
            CustomerEquipment,
            OwnEquipment,
            Template,Breakdown,SupplierRecall,
            Abandoned = 9,
            Unknown,
            ServiceRepair,
            None,
            Brokered,
            InHouseRepair,
            Wsj,
            Service,
            LHC,
            ESS,
            Hire,
            Transient,
            StockRepair,
            RepairOrMaintenance,
            AccountRepair = 24,
            Repair,
            Refund,
            Certification,
            Fault,
            Adhoc,
            WarehouseMoveStock,
            Labour,
            Supply,
            Alloc,
            Workshop,
            Credit,
            SubHire,
            Collection,
            Normal = NotSet,
            TemplateJob = Template,
            JobBreakdown = Breakdown,
            CustomerItem = Workshop
        }

        /// <summary>
        /// Creates Items empty so callers can add to it without a null check.
        /// </summary>
        public WorksOrder()
        {
            Items = new List<WorksOrderItem>();
        }

        [Collation("nocase")]
        public string JobNo { get; set; }

        public string DelEmail { get; set; }

        [Collation("nocase")]
        public double OldLabour { get; set; }

        [Collation("nocase")]
        public bool Recharge { get; set; }

        [Collation("nocase")]
        public string Depot { get; set; }
        [Collation("nocase")]
        public string Acct { get; set; }
        [Collation("nocase")]
        public string AcctName { get; set; }

        [Collation("nocase")]
        public string Manager { get; set; }
        [Collation("nocase")]
        public string ManagerName { get; set; }

        [Collation("nocase")]
        public string ShortDesc { get; set; }
        [Collation("nocase")]
        public string FullDesc { get; set; }

        /// <summary>
        /// Status and Type are stored as their numeric values, so reordering either enum changes
        /// the meaning of saved rows.
        /// </summary>
        public StatusEnum Status { get; set; }
        public TypeEnum Type { get; set; }
        [Collation("nocase")]
        public string TypeName { get; set; }

        /// <summary>
        /// JobDate, EstCompDate and StartTime are non-nullable, so an order that never set them
        /// holds DateTime.MinValue.
        /// </summary>
        public DateTime JobDate { get; set; }
        public DateTime EstCompDate { get; set; }
        /// <summary>
        /// Defaults to an empty string, while the other text fields start null.
        /// </summary>
        [Collation("nocase")]
        public string JobTime { get; set; } = string.Empty;

        [Collation("nocase")]
        public string InspRECID { get; set; }

        public string OrdBy { get; set; }
        [Collation("nocase")]
        public string OrdByEmail { get; set; }

        public bool DontIssStk { get; set; }
        [Collation("nocase")]
        public string PODPrintedName { get; set; }
        [Collation("nocase")]
        public string PODNotes { get; set; }

        /// <summary>
        /// Raw bytes, stored as a blob column.
        /// </summary>
        public byte[] PODSignature { get; set; }

        public bool FitterComplete { get; set; }
        public bool PartiallyComplete { get; set; }

        [Collation("nocase")]
        public string Memo { get; set; }
        [Collation("nocase")]
        public string Username { get; set; }
        [Collation("nocase")]
        public string Postcode { get; set; }
        [Collation("nocase")]
        public string DelName { get; set; }

        [Collation("nocase")]
        public string CollEmail { get; set; }
        [Collation("nocase")]
        public string CollName { get; set; }

        [Collation("nocase")]
        public string DelAddr1 { get; set; }
        [Collation("nocase")]
        public string DelAddr2 { get; set; }
        [Collation("nocase")]
        public string DelAddr3 { get; set; }
        [Collation("nocase")]
        public string DelAddr4 { get; set; }
        [Collation("nocase")]
        public string DelAddress { get; set; }

        [Collation("nocase")]
        public string CollAddr1 { get; set; }
        [Collation("nocase")]
        public string CollAddr2 { get; set; }
        [Collation("nocase")]
        public string CollAddr3 { get; set; }
        [Collation("nocase")]
        public string CollAddr4 { get; set; }
        [Collation("nocase")]
        public string CollAddr5 { get; set; }
        [Collation("nocase")]
        public string CollAddress { get; set; }

        [Collation("nocase")]
        public string ContactName { get; set; }
        [Collation("nocase")]
        public string CollContactName { get; set; }
        [Collation("nocase")]
        public string CRMDeliveryEmail { get; set; }
        [Collation("nocase")]
        public string CRMDeliveryMobile { get; set; }
        [Collation("nocase")]
        public string ContactTelephone { get; set; }
        [Collation("nocase")]
        public string CollContactTelephone { get; set; }
        [Collation("nocase")]
        public string CollMobileNumber { get; set; }
        [Collation("nocase")]
        public string OrderedByContactNumber { get; set; }

        [Collation("nocase")]
        public string SelectedItemRecid { get; set; }

        [Collation("nocase")]
        public DateTime StartTime { get; set; }

        [Collation("nocase")]
        public string TheirRef { get; set; }

        [Collation("nocase")]
        public string BrkContNo { get; set; }

        [Collation("nocase")]
        public string InternalNotes { get; set; }

        [Ignore]
        public List<WorksOrderItem> Items { get; set; }
        public string CustomerDefaultMobileEmail { get; set; }
        public string ServiceDefaultMobileEmail { get; set; }

        [Collation("nocase")]
        public string ContNo { get; set; }

        public bool HasCashTran { get; set; }

        public bool HasPOPAllocations { get; set; }
    }
}
