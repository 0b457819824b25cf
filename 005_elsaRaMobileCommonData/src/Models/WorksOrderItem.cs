/*
 * Maps one item on a works order to a SQLite row, tied to its order by JobNo and JobRecID, with
 * meter readings, descriptions, charge code and three nested enums for type, status and a manually
 * set status. Its allocations, tests and supplier recalls are lists marked Ignore, started empty,
 * and not stored in this table. GetTypeForJobTypeOffice turns a small office job type number into
 * a TypeEnum value.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
using SQLite;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.CommonData.Models
{
    public class WorksOrderItem : ModelBase
    {
        /// <summary>
        /// Unset 0 through Complete 8 by position, then TransferToSubContractorDepot 10 to Manual
        /// 16, so no member is 9. The second group of names, NotRepaired to RepairLater, are
        /// aliases for 0 to 8, so a stored 1 is both Entered and Repaired.
        /// </summary>
        public enum ManualStatusEnum
        {
            Unset,
            Entered,
            Authorised,
            WaitingParts,
            WorkInProgress,
            WaitingReturn,
            WaitingPricing,
            WaitingInvoice,
            Complete,
            TransferToSubContractorDepot = 10,
            OnDepotTransfer = 11,
            Subcontractor = 12,
            Provisional,
            Locked,
            AwaitingAction,
            Manual,
            None = Unset,
            NotRepaired = Unset,
            Repaired = Entered,
            Restocked = Authorised,
            ReturnPlanned = WaitingParts,
            AwaitingQualityControl = WorkInProgress,
            PartReturned = WaitingReturn,
            ControlledDispose = WaitingPricing,
            AmendCustomer = WaitingInvoice,
            RepairLater = Complete
        }

        /// <summary>
        /// Values are mixed: Entered 1, WIP 2, Returned 3, the BOM steps 10, 20, 30 and 40,
        /// StockItemNoPhotosSent 44, and NotRepaired 0 through Complete 9 by position. That last
        /// run overlaps the first, so Repaired equals Entered, Restocked equals WIP and
        /// ReturnPlanned equals Returned. Complete is 9 here but 8 in ManualStatusEnum, so
        /// converting between the two by number does not keep names.
        /// </summary>
        public enum StatusEnum
        {
            Entered = 1,
            WIP = 2,
            Returned = 3,
            BOM_ComponentsAdded = 10,
            BOM_ComponentsAllocated = 20,
            BOM_ComponentsIssued = 30,
            BOM_FinishedItemBuilt = 40,
            BOMAdded = BOM_ComponentsAdded,
            BOMAllocated = BOM_ComponentsAllocated,
            BOMIssued = BOM_ComponentsIssued,
            StockItemNoPhotosSent = 44,
            NotRepaired = 0,
            Repaired,
            Restocked,
            ReturnPlanned,
            AwaitingQualityControl,
            PartReturned,
            ControlledDispose,
            AmendCustomer,
            RepairLater,
            Complete
        }

        /// <summary>
        /// Members 1 to 17 follow by position, DirectAllocation is fixed at 99 and the rest
        /// continue from InspectionOnSite at 100, each taking the previous value plus one. The
        /// trailing names are aliases: Repair is 1, Service 2, Warranty 5, OHRepair 11, OHService
        /// 12, and Unknown and Normal are 0. Because Type is stored by number, inserting a member
        /// anywhere but the end of a run renumbers every member after it in that run.
        /// </summary>
        public enum TypeEnum
        {
            NotSet,
            RepairOfEquipment,
            ServiceOfEquipment,
            OffHireRepair,
            OffHireService,
            WarrantyWork,
            BOM,
            SuperSession,
            CutDown,
            Other,
            Breakdown,
            OnHireRepair,
            OnHireService,
            PrepareForHire,
            PrepareForSale,
            AdditionalWork,
            StoresIssue,
            SupplierRecall,
            DirectAllocation = 99,
            InspectionOnSite,
            ServiceOnSite,
            CustomerSupplied,
            Refund,
            ItemDamaged,
            ItemMissing,
            CleanClean,
            RepairNA,
            BER,
            PAT,
            ItemReplacement,
            Calibration,
            Firmware,
            Certification,
            NoJobRequired,
            LiabilityWaiver,
            BookingOutRepairs,
            Hire,
            Expendable,
            I,
            CreatedTestAndTags,
            Fleet,
            FleetExternalAssetAllocation,
            ExternalFleet,
            ExternalFleetExternalAssetAllocation,
            FleetInbound,
            ExternalFleetInbound,
            OnRepair,
            AlreadyOnSiteRepair,
            ZeroPriceJobItem,
            OnHire,
            OnHireNoCost,
            SupplierRecallNoCost,
            NonHireableAssets,
            InternalMaintenance,
            OnMaintenance,
            StoreDecomission,
            WarrantyClaim,
            Clean,
            ColdRepair,
            Blank,
            Repair = RepairOfEquipment,
            Service = ServiceOfEquipment,
            Warranty = WarrantyWork,
            OHRepair = OnHireRepair,
            OHService = OnHireService,
            Unknown = NotSet,
            Normal = NotSet
        }

        [Collation("nocase")]
        public string JobNo { get; set; }

        [Collation("nocase")]
        public string JobRecID { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public double MeterReading { get; set; }

        [Collation("nocase")]
        public bool Metered { get; set; }

        [Collation("nocase")]
        public string Description { get; set; }

        [Collation("nocase")]
        public string Description2 { get; set; }

        [Collation("nocase")]
        public string Description3 { get; set; }

        [Collation("nocase")]
        public string ChargeCode { get; set; }

        [Collation("nocase")]
        public string ChargeCodeName { get; set; }

        public TypeEnum Type { get; set; }

        public StatusEnum Status { get; set; }

        public ManualStatusEnum ManualStatus { get; set; }

        public string SubGrp { get; set; }

        public bool Unique { get; set; }

        public double Qty { get; set; }

        [Collation("nocase")]
        public string InspRECID { get; set; }

        [Collation("nocase")]
        public string InspPARITEM { get; set; }

        [Collation("nocase")]
        public string SerialNo { get; set; }

        [Collation("nocase")]
        public string Memo { get; set; }

        [Collation("nocase")]
        public int MobileImages { get; set; }

        [Collation("nocase")]
        public string ServiceType { get; set; }

        /// <summary>
        /// Not stored with the item; the constructor starts Allocations and Tests empty, and
        /// SupplierRecalls is started by its initializer.
        /// </summary>
        [Ignore]
        public List<WorksOrderAllocation> Allocations { get; set; }

        [Ignore]
        public List<WorksOrderItemTest> Tests { get; set; }

        [Ignore]
        public List<SupplierRecallDTO> SupplierRecalls { get; set; } = new List<SupplierRecallDTO>();

        public WorksOrderItem()
        {
            Allocations = new List<WorksOrderAllocation>();
            Tests = new List<WorksOrderItemTest>();
        }

        public bool UpdateLastService { get; set; }
        public string FinalInspectionTestCode { get; set; }
        public string FinalInspectionTestName { get; set; }
        public string FinalInspectionJobItemTestRecid { get; set; }
        public int DelNow { get; set; }

        [Collation("nocase")]
        public string CurrDepot { get; set; }

        public int ShortageChkExempt { get; set; }

        public bool OverrideStockCheck { get; set; }

        [Collation("nocase")]
        public double MeterInitial { get; set; }

        [Collation("nocase")]
        public string CollectionJourneyID { get; set; }

        [Collation("nocase")]
        public string DeliveryJourneyID { get; set; }

        /// <summary>
        /// Maps an office job type number to a TypeEnum: 1 is service, 2 repair, 3 breakdown, 4
        /// BOM, and any other number, including 0 and negatives, gives Other. The input is not the
        /// enum's own number: 1 returns ServiceOfEquipment, whose value is 2, and 2 returns
        /// RepairOfEquipment, whose value is 1.
        /// </summary>
        public static TypeEnum GetTypeForJobTypeOffice(int type)
        {
            switch (type)
            {
                case 1:
                    return TypeEnum.ServiceOfEquipment;
                case 2:
                    return TypeEnum.RepairOfEquipment;
                case 3:
                    return TypeEnum.Breakdown;
                case 4:
                    return TypeEnum.BOM;
                default:
                    return TypeEnum.Other;
            }
        }
    }

}
