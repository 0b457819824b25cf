/*
 * Stores a contract header as a SQLite row, holding dates, status codes and account, delivery,
 * collection, project and contact text. Most text columns use nocase collation and default to
 * empty strings, so reads give "" rather than null unless null is assigned. Lines and notes travel
 * in Items and Notes, which are not mapped to columns, and IsQuote is derived from Status. The
 * nested enums fix the numeric codes that are stored.
 */
using elsaRa.Mobile.Common;
using elsaRa.Mobile.CommonData.Interfaces;
using SQLite;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    public class Contract : ModelBase, IStockItemContractDetails
    {
        [Collation("nocase")]
        public string ContNo { get; set; } = string.Empty;

        /// <summary>
        /// A DateTime field that is never set holds DateTime.MinValue, so an unset date cannot be
        /// told apart from that value.
        /// </summary>
        public DateTime ContDate { get; set; }

        public DateTime DelDate { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public DateTime CollDate { get; set; }

        /// <summary>
        /// CollTime has no initializer, so unlike the other text columns it starts as null.
        /// </summary>
        [Collation("nocase")]
        public string CollTime { get; set; }

        /// <summary>
        /// A new Contract has Status 0, which is StatusEnum.Quote, so IsQuote is true until Status
        /// is set.
        /// </summary>
        public StatusEnum Status { get; set; }

        public ConfirmedEnum Confirmed { get; set; }

        public QStatusEnum QStatus { get; set; }

        public SourceEnum Source { get; set; }

        [Collation("nocase")]
        public string Memo { get; set; } = string.Empty;

        [Collation("nocase")]
        public string ExtMemo { get; set; } = string.Empty;

        [Collation("nocase")]
        public string Acct { get; set; } = string.Empty;

        [Collation("nocase")]
        public string Recid { get; set; } = string.Empty;

        [Collation("nocase")]
        public string AcctName { get; set; } = string.Empty;

        [Collation("nocase")]
        public string SPCode { get; set; } = string.Empty;

        [Collation("nocase")]
        public string SalesPerson { get; set; } = string.Empty;

        [Collation("nocase")]
        public string DelName { get; set; } = string.Empty;

        [Collation("nocase")]
        public string DelTime { get; set; } = string.Empty;

        [Collation("nocase")]
        public string StartTime { get; set; } = string.Empty;

        [Collation("nocase")]
        public string EndTime { get; set; } = string.Empty;

        [Collation("nocase")]
        public string TheirRef { get; set; } = string.Empty;

        [Collation("nocase")]
        public string Contact { get; set; } = string.Empty;

        [Collation("nocase")]
        public string Telephone { get; set; } = string.Empty;

        [Collation("nocase")]
        public string DelAddress { get; set; } = string.Empty;

        [Collation("nocase")]
        public string DelAddress1 { get; set; } = string.Empty;

        [Collation("nocase")]
        public string DelAddress2 { get; set; } = string.Empty;

        [Collation("nocase")]
        public string DelAddress3 { get; set; } = string.Empty;

        [Collation("nocase")]
        public string DelAddress4 { get; set; } = string.Empty;

        [Collation("nocase")]
        public string DelPostcode { get; set; } = string.Empty;

        [Collation("nocase")]
        public string DelEmail { get; set; } = string.Empty;

        [Collation("nocase")]
        public string AccountAddress { get; set; } = string.Empty;

        [Collation("nocase")]
        public string CollAddress { get; set; } = string.Empty;

        [Collation("nocase")]
        public string CollPostcode { get; set; } = string.Empty;

        [Collation("nocase")]
        public string CollTelephone { get; set; } = string.Empty;

        [Collation("nocase")]
        public string CollContact { get; set; } = string.Empty;

        [Collation("nocase")]
        public string CollName { get; set; } = string.Empty;

        [Collation("nocase")]
        public string HireDepot { get; set; } = string.Empty;

        [Collation("nocase")]
        public string ProjectGroupName { get; set; } = string.Empty;

        [Collation("nocase")]
        public string ProjectGroupNotes { get; set; } = string.Empty;

        [Collation("nocase")]
        public string ProjectNumber { get; set; } = string.Empty;

        [Collation("nocase")]
        public string ProjectDescription { get; set; } = string.Empty;

        [Collation("nocase")]
        public string PaymentTerms { get; set; } = string.Empty;

        [Collation("nocase")]
        public string CRMDeliveryMobile { get; set; } = string.Empty;

        [Collation("nocase")]
        public string OrdBy { get; set; } = string.Empty;

        [Collation("nocase")]
        public string OrdByContactNo { get; set; } = string.Empty;

        [Collation("nocase")]
        public string CRMDeliveryEmail { get; set; } = string.Empty;

        [Collation("nocase")]
        public string OrdByEmail { get; set; } = string.Empty;

        [Collation("nocase")]
        public string DeliveryInstructions { get; set; } = string.Empty;

        [Collation("nocase")]
        public string CollectionInstructions { get; set; } = string.Empty;

        [Collation("nocase")]
        public string ContName { get; set; } = string.Empty;

        public short ContractLift { get; set; }

        public double ContractLiftStdHours { get; set; }

        /// <summary>
        /// Ignore keeps Items and Notes out of the table, and both stay null until they are
        /// assigned.
        /// </summary>
        [Ignore]
        public List<ContractItem> Items { get; set; }

        [Ignore]
        public List<Note> Notes { get; set; }

        /// <summary>
        /// These three email columns have no nocase collation, so SQL comparisons on them are
        /// case-sensitive, unlike the columns above.
        /// </summary>
        public string CustomerDefaultEmail { get; set; } = string.Empty;

        public string ContractDefaultEmail { get; set; } = string.Empty;

        public string SalesDefaultEmail { get; set; } = string.Empty;

        public DateTime EstimatedReturnDate { get; set; }

        /// <summary>
        /// Not stored. It reads Status, not QStatus, so a contract with QStatus Gain but Status
        /// Entered is not a quote.
        /// </summary>
        [Ignore]
        public bool IsQuote
        {
            get
            {
                return Status == StatusEnum.Quote;
            }
        }

        public bool WrongParameterSet { get; set; } = false;

        /// <summary>
        /// ConfirmedEnum runs from 0 to 2 in declaration order, so a new contract is Unconfirmed.
        /// </summary>
        public enum ConfirmedEnum
        {
            Unconfirmed,
            Confirmed,
            Delivered
        }

        /// <summary>
        /// QStatusEnum values run from 0 to 4 in order. Quote (0) is the default and is separate
        /// from StatusEnum.Quote.
        /// </summary>
        public enum QStatusEnum
        {
            Quote,
            Pending,
            Gain,
            Lost,
            OpenQuote
        }

        /// <summary>
        /// HireContract is 0, SalesOrder is fixed at 2 and Inspire follows as 3, which leaves 1
        /// with no name.
        /// </summary>
        public enum SourceEnum
        {
            HireContract,
            SalesOrder = 2,
            Inspire
        }

        /// <summary>
        /// Values are Quote 0, Entered 1, OnHire 2, OffHired 3, Complete 4, Abandoned 9, Invoiced
        /// 10, Live 11, ContractAbort 12, HireContract 15, SaleOrder 16 and Returned 17. The values
        /// 5 to 8 and 13 to 14 have no name.
        /// </summary>
        public enum StatusEnum
        {
            Quote,
            Entered,
            OnHire,
            OffHired,
            Complete,
            /// <summary>
            /// Members after an explicit value count up from it, so inserting one right after
            /// Abandoned would turn Invoiced into 11 and move Live and ContractAbort as well.
            /// </summary>
            Abandoned = 9,
            Invoiced,
            Live,
            ContractAbort,
            HireContract = 15,
            SaleOrder,
            Returned,
            /// <summary>
            /// Completed and Cancelled are aliases of 4 and 9, so they compare equal to Complete
            /// and Abandoned, and turning such a value back into a name may give either one.
            /// </summary>
            Completed = Complete,
            Cancelled = Abandoned
        }
    }
}
