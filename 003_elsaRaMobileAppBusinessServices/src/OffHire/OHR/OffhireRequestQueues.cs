/*
 * Defines an off-hire request header and its line items as models mapped to SQLite tables, with
 * most text columns compared case-insensitively. A request and its items share the OHRNumber
 * value, since the request's Items list is not stored as a column. Items can be built directly
 * from an exchange or replacement item, stamped with the request and journey numbers.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using SQLite;
using System.Collections.Generic;
using ContractItem = elsaRa.Mobile.CommonData.Models.ContractItem;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.OHR
{
    /// <summary>
    /// Off-hire request header; its Items are kept in memory and have to be filled separately,
    /// because they are not persisted with this row.
    /// </summary>
    public class OffhireRequest : ModelBase
    {
        public OffhireRequest()
        {
            // Only these four strings and the list start non-null; DelName, Contact, Telephone,
            // CRMDelMobNo and CRMDelEmail stay null until assigned.
            OHRNumber = string.Empty;
            AcctNo = string.Empty;
            AcctName = string.Empty;
            Address = string.Empty;
            Items = new List<OffhireRequestItem>();
        }

        /// <summary>
        /// SQLite's nocase collation folds only ASCII letters, so lookups by OHRNumber match "ab1"
        /// and "AB1" but not differently cased non-ASCII text.
        /// </summary>
        [Collation("nocase")]
        public string OHRNumber { get; set; }

        [Collation("nocase")]
        public string AcctNo { get; set; }

        [Collation("nocase")]
        public string AcctName { get; set; }

        [Collation("nocase")]
        public string DelName { get; set; }

        [Collation("nocase")]
        public string Address { get; set; }

        [Collation("nocase")]
        public string Contact { get; set; }

        [Collation("nocase")]
        public string Telephone { get; set; }

        public string CRMDelMobNo { get; set; }

        public string CRMDelEmail { get; set; }

        /// <summary>
        /// Ignored by the SQLite mapping, so saving a request does not save its items.
        /// </summary>
        [Ignore]
        public List<OffhireRequestItem> Items { get; set; }
    }

    /// <summary>
    /// One line of an off-hire request, linked to its header through OHRNumber.
    /// </summary>
    public class OffhireRequestItem : ModelBase, IAccessoryModel
    {
        public string ContractDelEmail { get; set; } = string.Empty;
        /// <summary>
        /// Ignored by SQLite, so recalls must be attached after loading.
        /// </summary>
        [Ignore] public List<SupplierRecallDTO> SupplierRecalls { get; set; } = new List<SupplierRecallDTO>();

        /// <summary>
        /// Supplier recall item id.
        /// </summary>
        public string OIRecID { get; set; } = string.Empty;

        public OffhireRequestItem()
        {
        }

        /// <summary>
        /// Maps an exchange or replacement item into a request line; the input's inspection record
        /// ids become the contract item and parent ids.
        /// </summary>
        public OffhireRequestItem(OhrExchangeReplacementItem input, string ohrNumber, string journeyNumber)
        {
            OHRNumber = ohrNumber;
            ContItemRecId = input.InspRecId;
            ContNo = input.ContNo;
            ItemNo = input.ItemNo;
            ItemDesc = input.ItemDesc;
            Meter = input.Meter;
            // Numeric cast, so the input's item type value must match the numbering of
            // ContractItem.TypeEnum.
            ItemType = (ContractItem.TypeEnum)input.ItemType;
            Barcode = input.Barcode;
            ParentContItemRecId = input.InspParItem;
            JourneyNumber = journeyNumber;
            DaysUnav = (int)input.DaysUnavailable;
            // Marked unique regardless of the copied Quantity.
            Unique = true;
            Quantity = input.Quantity;
            // Narrowed to short, so the input count must fit that range.
            RequiredImageCount = (short)input.RequiredImageCount;
            SubGroup = input.SubGroup;
        }

        [Collation("nocase")]
        public string OHRNumber { get; set; }

        [Collation("nocase")]
        public string ContItemRecId { get; set; }

        /// <summary>
        /// Not given nocase collation, unlike the other record ids, so comparisons on it in SQLite
        /// are case-sensitive.
        /// </summary>
        public string ExchangeExistingItemCIRecId { get; set; }

        [Collation("nocase")]
        public string ContNo { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string ItemDesc { get; set; }

        [Collation("nocase")]
        public string AcctNo { get; set; }

        [Collation("nocase")]
        public string AcctName { get; set; }

        public double Meter { get; set; }

        public bool Metered { get; set; }

        public ContractItem.TypeEnum ItemType { get; set; }

        [Collation("nocase")]
        public string Barcode { get; set; }

        [Collation("nocase")]
        public string ParentContItemRecId { get; set; }

        [Collation("nocase")]
        public string JourneyNumber { get; set; }

        public int DaysUnav { get; set; }

        public bool Unique { get; set; }

        public double Quantity { get; set; }

        public short RequiredImageCount { get; set; }

        public string SubGroup { get; set; }

        public bool FuelItem { get; set; }

        public string Memo { get; set; }

        public string JourneyItemRecId { get; set; }

        public bool FuelManagedItem { get; set; }

        public bool FuelManagedFuelItem { get; set; }

        public double QtyOK { get; set; }

        public double QtyDam { get; set; }

        public double QtyLost { get; set; }

        public string Damage { get; set; }

        public bool TestComplete { get; set; }

        public bool RequiresTest { get; set; }
    }
}
