/*
 * Stores one contract line as a SQLite row, holding item identity, line type and status codes,
 * quantities, document numbers and dates, and location, testing and fuel fields. A static table
 * maps search types to predicates, and GetSearchFilter hands one out so callers can filter lists
 * of lines. The nested enums fix the stored numbers, and many alias names share one number.
 */
using elsaRa.Mobile.Common;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
using SQLite;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ContractItem : ModelBase
    {
        [Collation("nocase")]
        public string ContNo { get; set; }

        [Collation("nocase")]
        public string Memo { get; set; }

        public int RowOrder { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string XHSupp { get; set; }

        [Collation("nocase")]
        public string Barcode { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        /// <summary>
        /// Type holds TypeEnum numbers, so any alias stores the same value as its primary name,
        /// e.g. SaleItem and F both store 3.
        /// </summary>
        public TypeEnum Type { get; set; }

        public StatusEnum Status { get; set; }

        public double Qty { get; set; }

        public double QtyPicked { get; set; }

        [Collation("nocase")]
        public string Depot { get; set; }

        [Collation("nocase")]
        public string InspRECID { get; set; }

        [Collation("nocase")]
        public string InspPARITEM { get; set; }

        public bool BCOffHire { get; set; }

        public long DocNo2 { get; set; }

        public long DocNo4 { get; set; }

        public long DocNo5 { get; set; }

        public DateTime DocDate2 { get; set; }

        public DateTime DocDate4 { get; set; }

        public DateTime DocDate5 { get; set; }

        public bool MarkedForOffHire { get; set; }

        public int Meter { get; set; }

        public bool Metered { get; set; }

        public int DaysUnav { get; set; }

        public double QtyOnSite { get; set; }

        public double QtyOHNC { get; set; }

        [Collation("nocase")]
        public string AnlCode { get; set; }

        [Collation("nocase")]
        public string ItemGroupCode { get; set; }

        [Collation("nocase")]
        public string ItemGroupName { get; set; }

        [Collation("nocase")]
        public string Container { get; set; }

        [Collation("nocase")]
        public string Bay { get; set; }

        public bool IsResource { get; set; }

        public double ColQty { get; set; }

        /// <summary>
        /// ContractStatus uses Contract.StatusEnum, while Status above uses this class's
        /// StatusEnum, and the same number means different things, e.g. 2 is OffHired here but
        /// OnHire on the contract.
        /// </summary>
        public Contract.StatusEnum ContractStatus { get; set; }

        public short LevelNo { get; set; }

        public bool KitFlag { get; set; }

        [Collation("nocase")]
        public string SubGroup { get; set; }

        public bool Active { get; set; }

        public System.DateTime HireDate { get; set; }

        public System.DateTime EstRetDate { get; set; }

        public short DriverFlag { get; set; }

        public short TsNo { get; set; }

        public bool Unique { get; set; }

        public bool DefectChecked { get; set; }

        public bool HasDefectChecks { get; set; }

        [Collation("nocase")]
        public string SubGrpDesc { get; set; }

        public short MobileImages { get; set; }

        public bool EmployeeFlag { get; set; }

        public double MobileDelQty { get; set; }

        /// <summary>
        /// Shared by every instance, it holds one entry. NonSubgroupItems keeps lines whose Type is
        /// neither Subgrp (2) nor SaleSubGrp (8), so the aliases Subgroup, SubGroup and
        /// SaleSubgroup are excluded too, while a Hire line passes.
        /// </summary>
        private static Dictionary<ContractItemSearchType, Func<ContractItem, bool>> typeSearchCriteria = new Dictionary<ContractItemSearchType, Func<ContractItem, bool>>()
        {
            {ContractItemSearchType.NonSubgroupItems, a=>a.Type != TypeEnum.Subgrp && a.Type != TypeEnum.SaleSubGrp},
        };

        /// <summary>
        /// Returns the stored delegate itself by dictionary lookup. Any search type without an
        /// entry throws KeyNotFoundException instead of returning null.
        /// </summary>
        public static Func<ContractItem, bool> GetSearchFilter(ContractItemSearchType searchType)
        {
            return typeSearchCriteria[searchType];
        }

        public bool FuelManagedItem { get; set; }

        public bool FuelManagedFuelItem { get; set; }

        /// <summary>
        /// From here on, text columns carry no nocase collation, so SQL comparisons on BinCode and
        /// the test fields are case-sensitive.
        /// </summary>
        public string BinCode { get; set; }

        public string TestCode { get; set; }

        public string TestStatus { get; set; }

        /// <summary>
        /// OHStatus is a plain int, so compare it with (int)OHStatusEnum.OK, because the enum is
        /// not its type.
        /// </summary>
        public int OHStatus { get; set; }

        public string TestCertNo { get; set; }

        public string TestComplete { get; set; }

        public string RequiresTest { get; set; }

        public string Location { get; set; }

        public string OurOrdNo { get; set; }

        public decimal ExtXh { get; set; }

        /// <summary>
        /// SQLite ignores this property, and it is initialised to an empty list, so it is not null
        /// on a new instance and is not persisted.
        /// </summary>
        [Ignore]
        public List<SupplierRecallDTO> SupplierRecalls { get; set; } = new List<SupplierRecallDTO>();

        /// <summary>
        /// Numbers are Hire 0, XHire 1, Subgrp 2, Sale 3, Document 4, Text 5, Crew 6, SaleSubGrp 8,
        /// Stage 20, Item 21, Plant 26 through Transferred 29, Service 31, Equip 32, Main 37, Sub
        /// 38, XhsaleGroup 41 through STOCKITEM 46, Parent 51 and ParentAsAccessory 52.
        /// </summary>
        public enum TypeEnum
        {
            Hire = 0,
            XHire = 1,
            Subgrp = 2,
            Sale = 3,
            Document = 4,
            Text = 5,
            Crew = 6,
            SaleSubGrp = 8,
            Stage = 20,
            Item = 21,
            Plant = 26,
            Haulage,
            Equipment,
            Transferred,
            /// <summary>
            /// Alias names reuse an existing value, so equality checks treat Sold and Sale as the
            /// same type, and turning a value back into a name may give any alias.
            /// </summary>
            SaleItem = Sale,
            Service = 31,
            Equip,
            SellItem = Sale,
            XHireItem = XHire,
            StandardRentalItem = Hire,
            Sales = Sale,
            Main = 37,
            Sub,
            Sold = Sale,
            Hired = Hire,
            XhsaleGroup = 41,
            ElsaRaSaleGroup,
            ConsumableGroup,
            Consumable,
            INSTALLEDITEM,
            STOCKITEM,
            H = Hire,
            F = Sale,
            Hloss = Hire,
            SAL = Sale,
            Parent = 51,
            ParentAsAccessory,
            Subgroup = Subgrp,
            SubGroup = Subgrp,
            SaleSubgroup = SaleSubGrp,
            Extra = XHire
        }

        /// <summary>
        /// Allocated to OffHired are 0 to 2, then 5 to 9 follow on from Exchanged, QuoteOffice is
        /// 20 and Quote is 99. The stored rows depend on these numbers.
        /// </summary>
        /// <summary>
        /// Value of OHStatus for a line that came back undamaged; any higher value needs work.
        /// </summary>
        public enum OHStatusEnum
        {
            OK = 0
        }

        /// <summary>
        /// Past 99, implicit numbering continues with NotOnOrder 100 to Unallocated 103, Active
        /// 106, QuoteCancelled 107, Courier 111 to Despatched 114, Removed 116, PendingReturn 117
        /// and Open 119 to PendingPick 125.
        /// </summary>
        public enum StatusEnum
        {
            Allocated,
            OnHire,
            OffHired,
            Exchanged = 5,
            OHNC = 6,
            TSWI = 7,
            GoodsIn,
            Abandoned,
            QuoteOffice = 20,
            Quote = 99,
            NotOnOrder,
            OrderAllReceived,
            AllOutOnContract,
            Unallocated,
            Active = 106,
            QuoteCancelled,
            /// <summary>
            /// Five alias names share OHNC's 6, On and On_Hire share OnHire's 1, and
            /// TemporarilyOffSite shares TSWI's 7, so these aliases add no new stored values.
            /// </summary>
            On = OnHire,
            OffNotChecked = OHNC,
            OffHiredNotInspected = OHNC,
            Courier = 111,
            ReturnedCompleted,
            Booked,
            Despatched,
            InworksWay = OHNC,
            Removed = 116,
            PendingReturn,
            OffhireNotComplete = OHNC,
            Open = 119,
            RESERVED,
            NOTAPPLICABLE,
            OUTONHIRE,
            Awaiting_Despatch,
            NotAvailable,
            PendingPick,
            On_Hire = OnHire,
            OnHireNotConfirmed = OHNC,
            TemporarilyOffSite = TSWI
        }
    }
}
