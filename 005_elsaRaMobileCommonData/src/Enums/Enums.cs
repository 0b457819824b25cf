/*
 * Declares shared named constants: operation result codes, status and type codes for contracts,
 * depot transfers, journeys, history and purchase orders, document and print choices, and one long
 * list of parameter names. The enums hold no behaviour. A member's meaning lies in its number,
 * which is either set explicitly or is one more than the member above it. Most result enums put
 * Success at 0, but AddTimesheetPeriodResult, CreateJobHdrResult, CreateStockItemResult,
 * DeleteTimesheetPeriodResult, EditTimesheetResult and GetMyCalendarResult do not. Related enums
 * often share names with different numbers, and several give one number more than one name.
 */
using System;

namespace elsaRa.Mobile.CommonData.Enums
{
    /// <summary>
    /// Success is the fourth member, value 3, so a zero or default value reads as MissingRecId, not
    /// as success; compare against Success by name. EditedInOffice follows at 4.
    /// </summary>
    public enum AddTimesheetPeriodResult
    {
        MissingRecId,
        InvalidTimeSheetBooking,
        InvalidTimePeriods,
        Success,
        EditedInOffice,
    }
    /// <summary>
    /// Only nests SortOrder, reached as AllItemServiceRepairEnums.SortOrder; Date is 0, so a
    /// default sort order reads as Date.
    /// </summary>
    public static class AllItemServiceRepairEnums
    {
        public enum SortOrder
        {
            Date,
            Item,
            ProductDescription
        }
    }
    /// <summary>
    /// Matches AddDepotTransferItemResult through MissingTransNo (7), then inserts
    /// MissingGroupRecId at 8, so MissingNewItemRecId, MissingUsername, MissingDepot and
    /// MissingStartDate are 9 to 12 here but 8 to 11 there.
    /// </summary>
    public enum AllocateDepotTransferItemResult
    {
        Success,
        DepotTransferDoesntExist,
        NoStockAvailable,
        DepotTransferGroupDoesntExist,
        DepotTransferIsLocked,
        StockItemDoesntExist,
        MissingItemNo,
        MissingTransNo,
        MissingGroupRecId,
        MissingNewItemRecId,
        MissingUsername,
        MissingDepot,
        MissingStartDate
    }
    /// <summary>
    /// Ordered differently from the non-corporate allocate result, so shared names carry other
    /// numbers: NoStockAvailable is 7 here and 2 there. This list has
    /// DepotTransferCompletedAbandoned and IncorrectSubgroup, but no MissingNewItemRecId,
    /// MissingDepot or MissingStartDate.
    /// </summary>
    public enum AllocateDepotTransferItemResultCorporate
    {
        Success,
        DepotTransferDoesntExist,
        DepotTransferCompletedAbandoned,
        StockItemDoesntExist,
        DepotTransferGroupDoesntExist,
        IncorrectSubgroup,
        DepotTransferIsLocked,
        NoStockAvailable,
        MissingTransNo,
        MissingItemNo,
        MissingGroupRecId,
        MissingUsername,
    }
    /// <summary>
    /// Success is the only member, so any other number cast to this type has no name and prints as
    /// its number.
    /// </summary>
    public enum AllocateStockResult
    {
        Success,
    }
    /// <summary>
    /// Undefined is 0, so an unset status reads as Undefined rather than as Approved or
    /// NonApproved.
    /// </summary>
    public enum ApprovedPartsStatus
    {
        Undefined,
        Approved,
        NonApproved,
    }
    /// <summary>
    /// Members count from 0 in order, so ItemNotFound is 14 and Exception 16. Several failure names
    /// also appear in CreateStockItemResult with other numbers: UnableToRetrieveCostMethod is 13
    /// here and 5 there.
    /// </summary>
    public enum AssembleItemResult
    {
        Success,
        MissingGroupCodeParameter,
        MissingUsernameParameter,
        MissingItemNumberParameter,
        UnableToGenerateStockForComposedItem,
        UnableToGenerateStkCompositionRecord,
        UnableToGenerateUnavailabilityRecord,
        UnableToIssueStock,
        UnableToRetrievePriceForComposingItem,
        UnableToCreateServiceInfoRecord,
        UnableToCreateStockUtilRecord,
        UnableToCreateStockDepotRecord,
        UnableToReturnItemToStock,
        UnableToRetrieveCostMethod,
        ItemNotFound,
        MissingDepotParam,
        Exception
    }
    /// <summary>
    /// Groups the attached-document enums; the source and print-position enums set explicit numbers
    /// with gaps, while the others count from 0.
    /// </summary>
    public static class AttachedDocumentEnums
    {
        /// <summary>
        /// Numbers are explicit from Contract = 0 to MakeAndModel = 50. Values 6 to 9, 11 to 39 and
        /// 41 to 49 have no name.
        /// </summary>
        public enum AttachedDocumentSourceCorporateEnum
        {
            Contract = 0,
            SalesOrder = 1,
            Invoice = 2,
            POP = 3,
            WorkshopJob = 4,
            Project = 5,
            Stock = 10,
            OffHireItemDamage = 40,
            MakeAndModel = 50,
            /// <summary>
            /// Has no value of its own and so takes 51, one past MakeAndModel; a member inserted
            /// between them would push WSJ to 52.
            /// </summary>
            WSJ
        }
        /// <summary>
        /// ToScreen is 0, so an unset action reads as ToScreen rather than Print.
        /// </summary>
        public enum DocumentAction
        {
            ToScreen,
            Print
        }
        public enum DocumentType
        {
            File,
            WebPage,
            WebAddress
        }
        /// <summary>
        /// Counts from 0 with no explicit values, unlike PrintWithPositionCorporateEnum, so similar
        /// names do not share numbers: Contract is 2 here while ContractContract is 3 there.
        /// </summary>
        public enum PrintWithOptionsEnum
        {
            PickingList,
            DeliveryNote,
            Contract,
            CollectionNote,
            OffHireNote,
            Invoice,
            InvoiceAdvanced,
            Estimate,
            ExchangeNote,
            SalesOrder,
            Authorisation,
            Acknowledgement,
            JobSheet,
            Completion,
            Return,
            VehicleTransDeliveryNote,
            VehicleTransCollectionNote
        }
        /// <summary>
        /// Starts at ContractPickingList = 1, so 0 has no name. Members run 1 to 19 through
        /// WorksOrderReturn, then the next is set to 21, leaving 20 unnamed.
        /// </summary>
        public enum PrintWithPositionCorporateEnum
        {
            ContractPickingList = 1,
            ContractDeliveryNote,
            ContractContract,
            ContractCollectionNote,
            ContractOffHireNote,
            ContractInvoiceAdvanced,
            ContractEstimate,
            ContractExchangeNote,
            SalesOrderEstimate,
            SalesOrderPickingList,
            SalesOrderDeliveryNote,
            SalesOrderSalesOrder,
            SalesOrderInvoiceAdvanced,
            WorksOrderAuthorisation,
            WorksOrderAcknowledgement,
            WorksOrderEstimate,
            WorksOrderJobSheet,
            WorksOrderCompletion,
            WorksOrderReturn,
            /// <summary>
            /// The explicit 21 restarts the count: SalesOrderVehicleTransDeliveryNote is 22,
            /// ContractVehicleTransCollectionNote 23, and so on to DamageInvoice at 27.
            /// </summary>
            ContractVehicleTransDeliveryNote = 21,
            SalesOrderVehicleTransDeliveryNote,
            ContractVehicleTransCollectionNote,
            WorksOrderInvoiceNonAdvanced,
            ContractInvoiceNonAdvanced,
            SalesOrderInvoiceNonAdvanced,
            DamageInvoice
        }
    }
    /// <summary>
    /// All is 0, so an unset scope reads as All rather than Depot.
    /// </summary>
    public enum BinLocationSearchEnum
    {
        All,
        Depot
    }
    public enum BookInServiceResult
    {
        Success,
        ItemNotFound,
        ItemNotAvailable,
        DepotNotFound
    }
    public enum BookOutServiceResult
    {
        Success,
        ServiceRecordNotFound,
        InvalidBookOutQuantity,
        InvalidMeterReading,
        TestsOutstanding
    }
    public enum ColourHistResult
    {
        Success,
        CannotFindCertNo
    }
    /// <summary>
    /// Only Success is 0. RouteComplete is its own member at 9, so a check that compares with
    /// Success treats RouteComplete as a different outcome; InvalidPriorService is last at 13.
    /// </summary>
    public enum CompleteSequenceGroupResult
    {
        Success,
        MissingRouteHeaderRecId,
        MissingMobileAction,
        MissingUpdateStatuses,
        RouteNotFound,
        ItemNotFound,
        ContServicingNotFound,
        CannotCreateMobileAction,
        CannotCreateMobileActionImages,
        RouteComplete,
        EmailFailed,
        CannotGenerateNewRouteItemRecIdEmail,
        CompletionAfterNextDate2,
        InvalidPriorService
    }
    public enum CompleteSupplierRecallResult
    {
        Success,
        MissingSupplierRecall,
        MissingSupplierRecallParameter,
        IssueAddingNote
    }
    /// <summary>
    /// Groups contract item enums: ContItemStatus and ContItemType set explicit numbers with gaps,
    /// while AllocItems and LiveAllocHideEnum count from 0.
    /// </summary>
    public static class ContItemEnums
    {
        public enum AllocItems
        {
            DontAllocateXHires,
            AllocateXHires,
            Tools,
            AllAllocated
        }
        /// <summary>
        /// Values are explicit and not contiguous: 3, 4, 10 to 19 and 21 to 98 have no name.
        /// Allocated is 0, so an unset status reads as Allocated.
        /// </summary>
        public enum ContItemStatus
        {
            Allocated = 0,
            OnHire = 1,
            OffHired = 2,
            Exchanged = 5,
            OHNC = 6,
            TimeSheetItemAwaitingInvoice = 7,
            GoodsIn = 8,
            Abandoned = 9,
            QuoteOffice = 20,
            Estimate = 99
        }
        /// <summary>
        /// Explicit up to Stage = 20, after which OrderItem and Existing take 21 and 22; 7 and 11
        /// to 19 are unnamed. Hire, Xhire and Sale share numbers with JrnItemEnums.JrnItemType, but
        /// 4 is Document here and Revision there, and Existing is 22 here and 6 there.
        /// </summary>
        public enum ContItemType
        {
            Hire = 0,
            Xhire = 1,
            SubGroupBooking = 2,
            /// <summary>
            /// 3 is also the number of OffHireEnums.ItemType.Sale, so the two Sale members compare
            /// equal as integers.
            /// </summary>
            Sale = 3,
            Document = 4,
            Text = 5,
            Crew = 6,
            SaleGroupBooking = 8,
            Delivery = 9,
            Collection = 10,
            Stage = 20,
            OrderItem,
            Existing
        }

        /// <summary>
        /// NotHidden is 0 and so is the default; DoNotHide is a separate member at 3, and Show is
        /// 2.
        /// </summary>
        public enum LiveAllocHideEnum
        {
            NotHidden,
            HiddenFromAlloc,
            Show,
            DoNotHide
        }
    }
    /// <summary>
    /// The first members take powers of two (0, 1, 2, 4, 8), but the enum has no Flags attribute.
    /// OutsideHire has no value of its own and takes 9, which equals NoItems | StatusOnHire (1 | 8)
    /// as a number.
    /// </summary>
    public enum ContractItemDataFilter
    {
        NoFilter = 0,
        NoItems = 1,
        TypeGroup = 2,
        StatusAllocated = 4,
        StatusOnHire = 8,
        OutsideHire,
        /// <summary>
        /// Another name for 0. Declaring it after OutsideHire does not change OutsideHire's 9.
        /// ToString on 0 may give either NoFilter or None.
        /// </summary>
        None = NoFilter,
        /// <summary>
        /// Explicit 11 skips 10, so NotOnHire after it is 12.
        /// </summary>
        LoadParentWithChildItems = 11,
        NotOnHire
    }

    public enum ContractItemDeAllocationResult
    {
        Success,
        InvalidParamValue,
        ContractNotFound,
        ContractLocked,
        ItemNotFound,
        InsufficientQuantityOnContract
    }
    public enum ContractItemSearchType
    {
        NonSubgroupItems,
        Items
    }
    /// <summary>
    /// Contract is 0, so an unset search field reads as Contract.
    /// </summary>
    public enum ContractSearchField
    {
        Contract,
        Account,
        AccountName,
        SalesPersonCode,
        SalesPersonName
    }
    /// <summary>
    /// Follows the same pattern as ContractItemDataFilter. 0, 1, 2, 4 and 8 are explicit, then
    /// NotCompleted, Despatch, PickUp and Partially take 9 to 12. So NotCompleted equals
    /// ActiveFilter | PackingFilter (1 | 8) as a number.
    /// </summary>
    public enum ContractSearchFilter
    {
        NoFilter = 0,
        ActiveFilter = 1,
        OnHireFilter = 2,
        GroupFilter = 4,
        PackingFilter = 8,
        NotCompleted,
        Despatch,
        PickUp,
        Partially
    }
    public enum ConvertServiceToRepairResult
    {
        Success,
        CannotFindStock,
        CannotFindServiceRecord,
        MissingOhInfoRecord,
        OHinfoRecordComplete,
        MissingContItem,
        QtyInRepairHigherThanOnOhinfoRecord
    }
    /// <summary>
    /// Exception is 4 here, 16 in AssembleItemResult and 9 in DisassembleItemResult, so each result
    /// type needs its own comparison. QuantityIsHigherThanTheCurrentServiceOrRepair is last at 10.
    /// </summary>
    public enum ConvertToWorkshopResult
    {
        Success,
        StockItemNotFound,
        MissingJobCreationParameters,
        Missingrecid,
        Exception,
        UnableToGetDocNo,
        UnableToReturnStockData,
        UnableToIssueStockData,
        UnableToAddMobileActionImages,
        UnableToFindHistoryRecord,
        QuantityIsHigherThanTheCurrentServiceOrRepair
    }

    /// <summary>
    /// Same members and numbers as CreateDeliveryLinkRecordResult, but a separate type, so a value
    /// of one cannot be assigned to the other without a cast.
    /// </summary>
    public enum CreateCollectionLinkRecordResult
    {
        Success,
        MobileActionNotFound,
    }

    public enum CreateDeliveryLinkRecordResult
    {
        Success,
        MobileActionNotFound,
    }

    /// <summary>
    /// Members count from 0 in order, ending with StaticRecordDoesntExist at 15;
    /// FirstCheckJobAlreadyExists is 12.
    /// </summary>
    public enum CreateFirstCheckJobResult
    {
        Success,
        MissingCIRecId,
        MissingContno,
        MissingItemDescription,
        MissingItemNo,
        MissingSubGroup,
        ContItemDoesntExist,
        OHInfoDoesntExist,
        StockDoesntExist,
        DepotDoesntExist,
        ContractDoesntExist,
        MissingMobileUserName,
        FirstCheckJobAlreadyExists,
        StockGrpDoesntExist,
        ProdGrpDoesntExist,
        StaticRecordDoesntExist
    }
    /// <summary>
    /// Success is 19, after 19 failure members, so the default value 0 is MissingDepot.
    /// UnableToCreateJobItem (20) and CustomerStockItemCreationNeeded (21) come after Success.
    /// </summary>
    public enum CreateJobHdrResult
    {
        MissingDepot,
        MissingUsername,
        MissingRecId,
        UnableToGenerateJobNo,
        UnableToRetrieveParameterSet,
        MissingJobItemItemNo,
        InvalidJobItemQuantity,
        ItemNotAvailableFromStockCheck,
        UnableToFindItemInStock,
        JobItemTypeNotSet,
        JobHdrTypeNotSet,
        UnableToGenerateStockItem,
        DuplicateItemNoFound,
        UnableToFindJobHdrToEdit,
        UnableToReturnItemToStock,
        UnableToAllocateParts,
        WorkshopDoesNotExist,
        WorkshopIsAlreadyCompleted,
        WorkshopIsLocked,
        Success,
        UnableToCreateJobItem,
        CustomerStockItemCreationNeeded
    }
    public enum CreateMobileActionImageResult
    {
        Success,
        MobileActionRecIdMissing,
        MobileActionRecIdInvalid,
        ImageDataMissing
    }
    public enum CreateMobileActionResult
    {
        Success,
        ContractNotFound,
        JobNotFound,
        TestResultNotFound,
        StockNotFound,
        TimeSheetNotFound,
        ContItemNotFound,
        DepotTransferNotFound,
        RouteHeaderNotFound,
        PopHdrNotFound
    }
    /// <summary>
    /// Success is last at 8, so 0 is DuplicateItemNoFound. The same name is 12 in
    /// CreateJobHdrResult, so these codes cannot be compared across the two types by number.
    /// </summary>
    public enum CreateStockItemResult
    {
        DuplicateItemNoFound,
        InvalidItemNo,
        UnableToCreateServiceInfoRecord,
        UnableToCreateStockDepotRecord,
        UnableToCreateStockUtilRecord,
        UnableToRetrieveCostMethod,
        UnableToReturnItemToStock,
        UnableToGenerateStockItem,
        Success
    }
    public static class CrystalCheckerEnums
    {
        /// <summary>
        /// Installed is 0, so a default value of this type reads as Installed rather than
        /// NotInstalled.
        /// </summary>
        public enum CrystalInstallResult
        {
            Installed,
            NotInstalled,
            NeedToUpgrade
        }
    }
    /// <summary>
    /// Exception is 8 and sits between MissingName (7) and StaticNotFound (9); MissingContItem is
    /// last at 14.
    /// </summary>
    public enum DamageAdminResult
    {
        Success,
        ItemNotFound,
        DamageCodeNotFound,
        MissingDamageCode,
        MissingDate,
        MissingDepot,
        MissingItemNo,
        MissingName,
        Exception,
        StaticNotFound,
        LookupNotFound,
        MissingOHInfoRecid,
        MissingCiRecid,
        MissingContNo,
        MissingContItem
    }
    public static class DayEventEnums
    {
        /// <summary>
        /// Only None (0) and 19 to 21 are named, so any other event number held in this type has no
        /// name and prints as its number.
        /// </summary>
        public enum DayEventTypeEnums
        {
            None = 0,
            ItemAddDepotTransfer = 19,
            ItemRemoveDepotTransdfer = 20,
            ItemQtyChangedDepotTransfer = 21
        }
    }
    /// <summary>
    /// Success is 2 here but 3 in AddTimesheetPeriodResult and EditTimesheetResult. EditedInOffice
    /// is 3 here and 4 in both of those, so timesheet outcomes must be read with their own type.
    /// </summary>
    public enum DeleteTimesheetPeriodResult
    {
        MissingRecId,
        InvalidRecId,
        Success,
        EditedInOffice,
    }
    public enum DeliverDepotTransferItemResult
    {
        Success,
        DepotTransferItemDoesntExist,
        MissingRecId
    }
    public enum DeliverItemsResult
    {
        Success,
        MissingRecId,
        MissingUsername,
        Exception,
        MissingDepot,
        InvalidUser,
        InvalidDepot,
        InvalidRecid,
        InsufficientStock,
        UnallocatedGroup,
        NoContItemsToPrint,
        ContractLocked
    }
    /// <summary>
    /// Holds Corporate and Office versions of each depot transfer enum. Names shared within a pair
    /// carry the same numbers. Where a pair differs, one side has an extra member the other lacks.
    /// </summary>
    public static class DepotTransferEnums
    {
        /// <summary>
        /// OnBackOrder = 6 exists only in this Corporate list; cast to
        /// DepotTransferItemStatusOffice it has no name.
        /// </summary>
        public enum DepotTransferItemStatusCorporate
        {
            Pending = 0,
            Accepted = 1,
            Refused = 2,
            InTransfer = 3,
            Complete = 4,
            Incomplete = 5,
            OnBackOrder = 6,
            Cancelled = 9
        }
        public enum DepotTransferItemStatusOffice
        {
            Pending = 0,
            Accepted = 1,
            Refused = 2,
            InTransfer = 3,
            Complete = 4,
            Incomplete = 5,
            Cancelled = 9
        }
        public enum DepotTransferItemTypeCorporate
        {
            Item = 0,
            Group = 1,
            Service = 2,
            Repair = 3,
            /// <summary>
            /// KitHeader = 4 has no counterpart in DepotTransferItemTypeOffice.
            /// </summary>
            KitHeader = 4,
        }
        public enum DepotTransferItemTypeOffice
        {
            Item = 0,
            Group = 1,
            Service = 2,
            Repair = 3,
        }
        public enum DepotTransferLinkedToCorporate
        {
            NotLinkedToOrder = 0,
            Workshop = 1,
        }
        public enum DepotTransferLinkedToOffice
        {
            NotLinkedToOrder = 0,
            Workshop = 1,
            /// <summary>
            /// Contract = 2 has no counterpart in DepotTransferLinkedToCorporate.
            /// </summary>
            Contract = 2,
        }
        /// <summary>
        /// Pending, WIP and Complete count implicitly as 0, 1 and 2. Cancelled then jumps to 9, the
        /// same number Cancelled has in the item status enums above.
        /// </summary>
        public enum DepotTransferStatusCorporate
        {
            Pending,
            WIP,
            Complete,
            Cancelled = 9
        }
        public enum DepotTransferStatusOffice
        {
            Pending,
            WIP,
            Complete,
            Cancelled = 9
        }
    }
    /// <summary>
    /// StockItemLocked (10) and ComponentItemNullQuantity (11) come after Exception (9), so
    /// Exception is not the last code here.
    /// </summary>
    public enum DisassembleItemResult
    {
        Success,
        CannotFindStockRecord,
        MissingStockItemNumberParameter,
        CannotFindStockDepotRecord,
        MissingUsernameParameter,
        MissingDepotParameter,
        MissingStockRecIdParameter,
        MissingStockGrpCodeParameter,
        ComposedItemNotAvailable,
        Exception,
        StockItemLocked,
        ComponentItemNullQuantity
    }
    public static class DiscMxEnums
    {
        public enum CorpIType
        {
            AllItems,
            HireOnly,
            SaleOnly
        }
    }
    /// <summary>
    /// PickUpCrossHireItemsResult inserts MissingContItemCrossHire at 4. So
    /// MissingPurchaseOrderParameter, CannotFindPurchaseOrder and MissingMobileActionParameter are
    /// 4, 5 and 6 here but 5, 6 and 7 there.
    /// </summary>
    public enum DropOffCrossHireItemsResult
    {
        Success,
        NullCrossHireItemsParameter,
        MissingPopItem,
        MissingPopItemRecid,
        MissingPurchaseOrderParameter,
        CannotFindPurchaseOrder,
        MissingMobileActionParameter
    }
    /// <summary>
    /// InvalidTimeSheetBooking is 5 here but 1 in AddTimesheetPeriodResult, and InvalidTimePeriods
    /// is 1 here and 2 there; Success is 3.
    /// </summary>
    public enum EditTimesheetResult
    {
        MissingRecId,
        InvalidTimePeriods,
        InvalidRecId,
        Success,
        EditedInOffice,
        InvalidTimeSheetBooking
    }
    public enum FuelManagementResult
    {
        Success,
        ContractDoesNotExist,
        ContractCompleteAbandoned,
        StockItemDoesNotExist,
        InsufficientStock,
        ContractLocked,
        NotSalesItem,
        QuantityZero,
        MissingCIRECID,
        MissingFuelItemNo,
        NotConfirmed,
        TransactionError
    }
    /// <summary>
    /// Success is 1, so 0 and the default value are MissingUserName.
    /// </summary>
    public enum GetMyCalendarResult
    {
        MissingUserName,
        Success
    }

    public enum GetParamSetResult
    {
        Success
    }
    /// <summary>
    /// Has no Success member; NoErrors is 0 and so is the default.
    /// </summary>
    public enum GetServiceVisitResults
    {
        NoErrors,
        DriverNotConfigured
    }
    public enum HideAllocationItemsResult
    {
        Success,
        InvalidRecid
    }
    /// <summary>
    /// Corporate and Office history types give the same numbers to HireRevenue, Repair, Service,
    /// DepotTransfer, HireCredit, PendingRepair, PendingService, PendingDepotTransfer and
    /// IncomingDepotTransfer. StockTransfer (10) exists only in Corporate and MiscCost (4) only in
    /// Office.
    /// </summary>
    public static class HistoryEnums
    {
        /// <summary>
        /// Repair and Service take 2 and 3 from HireRevenue = 1, and StockTransfer takes 10 from
        /// DepotTransfer = 9. Every other member is explicit, ending at Completed = 95.
        /// </summary>
        public enum HistoryTypeCorporate
        {
            HireRevenue = 1,
            Repair,
            Service,
            DepotTransfer = 9,
            StockTransfer,
            HireCredit = 19,
            PendingRepair = 20,
            PendingService = 21,
            PendingSupplierRecall = 26,
            InTransit = 40,
            MessageQueueServiceHolder = 60,
            PendingDepotTransfer = 70,
            IncomingDepotTransfer = 71,
            PendingQuarantine = 88,
            Completed = 95
        }
        /// <summary>
        /// Repair, Service and MiscCost take 2, 3 and 4 from HireRevenue = 1; the rest are
        /// explicit, ending at ItemEvents = 99.
        /// </summary>
        public enum HistoryTypeOffice
        {
            HireRevenue = 1,
            Repair,
            Service,
            MiscCost,
            DepotTransfer = 9,
            HireCredit = 19,
            PendingRepair = 20,
            PendingService = 21,
            DirectCostRepair = 30,
            DirectCostService = 31,
            PendingDepotTransfer = 70,
            IncomingDepotTransfer = 71,
            AdjustQuantity = 89,
            ItemEvents = 99
        }
    }
    public enum IssueStockResult
    {
        Success,
        UnknownError,
    }
    public static class JobItemTestsEnum
    {
        /// <summary>
        /// Only the numbers 0, 1 and 2 exist. WaitingTest, NF, Pending, Untested and pending all
        /// equal 0; Pass equals Passed (1) and Fail equals Failed (2). Comparisons by value treat
        /// these aliases as equal, while ToString on 0 may return any of the five names.
        /// </summary>
        public enum Status
        {
            WaitingTest = 0,
            Passed = 1,
            Failed = 2,
            NF = WaitingTest,
            Pending = WaitingTest,
            Untested = WaitingTest,
            Pass = Passed,
            Fail = Failed,
            /// <summary>
            /// Aliases Pending, itself an alias of WaitingTest, so it is also 0. It differs from
            /// Pending only by case, so a case-sensitive Enum.Parse accepts both spellings.
            /// </summary>
            pending = Pending
        }
    }
    public static class JourneyEnums
    {
        /// <summary>
        /// Entered, Pending and Confirmed are 0 to 2, then Cancelled jumps to 9, the same number as
        /// JrnItemStatus.Cancelled.
        /// </summary>
        public enum JourneyHdrStatusEnum
        {
            Entered,
            Pending,
            Confirmed,
            Cancelled = 9
        }
        /// <summary>
        /// Starts at HOP = 1, so 0, the default value, has no name. HOP, SOP and OHR are 1, 2 and 3
        /// here but 0, 1 and 2 in JrnItemEnums.JrnItemOrdType, so a cast between them shifts the
        /// name: JourneyTypeEnum.SOP (2) cast to JrnItemOrdType is OHR.
        /// </summary>
        public enum JourneyTypeEnum
        {
            HOP = 1,
            SOP,
            OHR,
            OTHER
        }
        /// <summary>
        /// Delivery 0 and Collection 1 match the first two numbers of PODEnums.Type and
        /// PODSearchDocType.
        /// </summary>
        public enum ManualTileTypeEnum
        {
            Delivery = 0,
            Collection = 1,
        }
        /// <summary>
        /// Only HireDeliveryPickup = 0 is explicit, so each name's value is its position in the
        /// list: OffhirePickup is 4 and WorkshopJob is 11. Inserting or removing a member renumbers
        /// every member after it.
        /// </summary>
        public enum StepTypeEnum
        {
            HireDeliveryPickup = 0,
            HireDeliveryDropOff,
            HireCollectionPickup,
            HireOHNCPickup,
            OffhirePickup,
            SaleDeliveryPickup,
            SaleDeliveryDropOff,
            OffHireRequestPickup,
            OffHireRequestDropOff,
            GenericPickup,
            GenericDropoff,
            WorkshopJob,
            WorkshopJobCollection,
            WorkshopJobDropoff,
            WorkshopJobPickup,
            WorkshopJobDelivery,
            DepotTransferIn,
            DepotTransferOut,
            Memo,
            /// <summary>
            /// Unknown is 19, not 0, so a default StepTypeEnum reads as HireDeliveryPickup rather
            /// than Unknown.
            /// </summary>
            Unknown,
            ManualDelivery,
            ManualCollection,
            CollOrder,
            Transfer,
            DelOrder,
            Relocate,
            WorkSheet,
            Test,
            OpsHireOrder,
            OpsHireJnr,
            OpsHireCallOff,
            OpsHireRepair,
            OpsSiteAddress,
            WorkshopOrder,
            Collection,
            Return,
            Write_Off,
            Repair,
            Contract,
            OfficePickup,
            OfficeCollection,
            OfficeOnCall,
            OffHire,
            OfficeOrder,
            SiteOrderPickup,
            SiteOrder,
            HaulageCollection,
            HaulageDelivery,
            DeliveryToOrder,
            DepotTransfer,
            WorkshopCollectionOrder,
            WorkshopDeliveryOrder,
            WorkshopOffHireDelivery,
            WorkshopOffHireCollection,
            Delivery,
            PreOrderDeliver,
            PreOrderCollect,
            DropOff,
            KeyIn,
            KeyOut,
            PickUp,
            OHR,
            ManOHR,
            ManOTH,
            ServicedAssetOut,
            CollectionToSiteIn,
            CollectionStart,
            WorkshopJobOut,
            CollectionFaultedAssetToDepotOut,
            CollectionToDepotIn,
            WorkshopOutIn,
            ServicedAssetIn,
            ClipboardDeliveryToSiteOut,
            ClipboardDeliveryToDepotIn,
            ManualCollectionToSiteIn,
            ManualCollectionToDepotIn,
            CollectionToDepot,
            OffHireRequestToDepotOut,
            UnauthorizedOffHireToDepotOut,
            ClipboardCollectionToDepotOut,
            ClipboardDeliveryToSiteIn,
            ClipboardDeliveryToDepotOut,
            CollectionToSiteOut,
            HireFormOut
        }
        
    }
    public static class JrnItemEnums
    {
        /// <summary>
        /// HOP is 0, so a default order type reads as HOP; TOS is 3 and SSM is last at 7.
        /// </summary>
        public enum JrnItemOrdType
        {
            HOP,
            SOP,
            OHR,
            TOS,
            MIS,
            POD,
            POR,
            SSM
        }
        /// <summary>
        /// PreConfirmed = 2 states the number it would take anyway; Cancelled jumps to 9, leaving 3
        /// to 8 unnamed.
        /// </summary>
        public enum JrnItemStatus
        {
            Active,
            Confirmed,
            PreConfirmed = 2,
            Cancelled = 9
        }
        /// <summary>
        /// Sale = 3 leaves 2 unnamed; Revision, New, Existing and Item then take 4 to 7.
        /// </summary>
        public enum JrnItemType
        {
            Hire = 0,
            Xhire,
            Sale = 3,
            Revision,
            New,
            Existing,
            Item
        }
    }
    /// <summary>
    /// RecordDoesNotExists (1) and RecordExists (2) are separate members, both distinct from
    /// Success at 0; Exception is 3.
    /// </summary>
    public enum LinkedURLResult
    {
        Success,
        RecordDoesNotExists,
        RecordExists,
        Exception
    }
    public static class OffHireEnums
    {
        /// <summary>
        /// Item types as off-hire compares them with ContractItem.TypeEnum (Sale 3).
        /// </summary>
        public enum ItemType
        {
            Sale = 3
        }
        /// <summary>
        /// NotSpecified = 0 is the default. OffHireContract = 3 is the last explicit number, and
        /// Journey through OHRForm take 4 to 9.
        /// </summary>
        public enum Source
        {
            NotSpecified = 0,
            OffHireItems = 1,
            OffHireRequest = 2,
            OffHireContract = 3,
            Journey,
            StockItemScan,
            Machine,
            Transaction,
            LiveOffhire,
            OHRForm
        }
    }
    public enum OffHireOHRItemsResult
    {
        Success,
        ContractLocked,
        StockRecordLocked,
        OHRLocked,
        NoRecords,
        UnableToOffHire
    }
    /// <summary>
    /// Only Contract, Collection and OHNC (0, 1, 2) and the last three new names have values of
    /// their own. POD and OffHire equal 0. BreakdownNoReplacement, CollectionNoteScan and
    /// CollectionReport equal 1. CollectionNotInspected, InWorksway, ScannedCollectionNote and Ohnc
    /// equal 2.
    /// </summary>
    public enum OffhireTypeEnum
    {
        Contract,
        Collection,
        OHNC,
        POD = Contract,
        CollectionNotInspected = OHNC,
        BreakdownNoReplacement = Collection,
        InWorksway = OHNC,
        OffHire = Contract,
        CollectionNoteScan = Collection,
        ScannedCollectionNote = OHNC,
        /// <summary>
        /// Takes its number from the member just above, ScannedCollectionNote = OHNC = 2. So
        /// Consumables is 3, Equipment 4 and Vehicle 5. Changing that alias would move all three.
        /// </summary>
        Consumables,
        Equipment,
        Vehicle,
        CollectionReport = Collection,
        /// <summary>
        /// Differs from OHNC only by case and equals 2; ToString on 2 may return any of the names
        /// that share it.
        /// </summary>
        Ohnc = OHNC
    }
    /// <summary>
    /// Starts at Entered = 1, so the default value 0 has no name. WaitingDelivery to WaitingInvoice
    /// take 2 to 4, then Completed is 8 and Abandoned 10.
    /// </summary>
    public enum OfficePopHdrStatus
    {
        Entered = 1,
        WaitingDelivery,
        PartDelivered,
        WaitingInvoice,
        Completed = 8,
        Abandoned = 10,
    }
    public enum OfficePopHdrType
    {
        Order,
        Return
    }
    /// <summary>
    /// Where names line up, the numbers match ContItemEnums.ContItemType: XHire 1, Text 5, Delivery
    /// 9 and Collection 10. 0 is Item here and Hire there.
    /// </summary>
    public enum OfficePopItmType
    {
        Item = 0,
        XHire = 1,
        Text = 5,
        Delivery = 9,
        Collection = 10,
    }
    /// <summary>
    /// Exception is 12 and is followed by more codes through NoValidItems at 20, so it is not the
    /// last member.
    /// </summary>
    public enum OhrWhenDeliveringResult
    {
        Success,
        MissingContNo,
        MissingRecId,
        MissingUsername,
        MissingDeviceId,
        MissingDepot,
        ContractDoesNotExist,
        ContractAbandonedOrCompleted,
        ItemNotOnHire,
        OrderLocked,
        QuantityToOffHireTooHigh,
        ItemLockedCannotBeUpdated,
        Exception,
        MissingAcct,
        AcctDoesNotExist,
        MissingDates,
        ContItemDoesNotExist,
        StockItemDoesNotExist,
        RateTypeDoesNotExist,
        MissingSiteName,
        NoValidItems
    }
    /// <summary>
    /// Repair is 1 and Service 2 here, unlike the Repair and Service members of HistoryEnums (2 and
    /// 3) and the depot transfer item types (3 and 2).
    /// </summary>
    public enum OnSiteTypeEnum
    {
        NotOnsite,
        Repair,
        Service,
    }
    /// <summary>
    /// Delivery, Collection and Exchange are 0, 1 and 2, as in PODSearchDocType, but 3 is
    /// CompleteWOP here and ManualDelivery there.
    /// </summary>
    public static class PODEnums
    {
        public enum Type
        {
            Delivery = 0,
            Collection,
            Exchange,
            CompleteWOP
        }
    }
    public enum PODSearchDocType
    {
        Delivery,
        Collection,
        Exchange,
        /// <summary>
        /// ManualDelivery (3) and ManualCollection (4) have no counterpart in PODEnums.Type.
        /// </summary>
        ManualDelivery,
        ManualCollection,
    }
    /// <summary>
    /// None is 0, and each following name takes the next number in declaration order, with no
    /// explicit values; ContractNo is 1, AssetNo 3 and Qty 5. Any code that keeps these as numbers
    /// depends on this exact order. Appending keeps existing numbers, while inserting or removing a
    /// name shifts every later one.
    /// </summary>
    public enum ParameterType
    {
        None,
        ContractNo,
        SalesOrderNo,
        AssetNo,
        GroupCode,
        Qty,
        JobNo,
        Depot,
        JobItemNo,
        DeviceId,
        Ref1,
        Ref2,
        OptionSet,
        Option,
        MultiCount,
        Recid,
        ItemIsBarCode,
        Username,
        Criteria,
        NumRecs,
        Active,
        Unique,
        Type,
        Customer,
        StartDate,
        EndDate,
        ItemIsAllocated,
        ItemIsHire,
        ItemOverride,
        ParentRecid,
        Recharge,
        Memo,
        SearchBy,
        ServiceType,
        ServiceCode,
        LastSerDate,
        UpdateLastSer,
        NewRecid,
        SearchDirection,
        SearchFilter,
        MeterReading,
        DownloadNotes,
        Timestamp,
        PushTo,
        PushFrom,
        PushType,
        PushDescription,
        PushID,
        PushStatus,
        PushDate,
        PushTitle,
        CriteriaType,
        OHDamageText,
        OHQDam,
        OHQLost,
        OHQOk,
        OHMeter,
        OHDaysUnav,
        TestCode,
        Tester,
        OverallResult,
        NameArray,
        TestArray,
        ResultArray,
        ResultCodeArray,
        PerType,
        TestTitle,
        ItemDesc,
        Container,
        Date,
        Status,
        OnSite,
        OffSite,
        SignatureObtained,
        Issue,
        Reason,
        Labour,
        ProdGrp,
        Barcode,
        Filter,
        AnalysisGroup,
        RowVersion,
        PrintedName,
        ParentType,
        FromOHNC,
        Latitude,
        Longitude,
        HasLocation,
        PODNo,
        LanguageId,
        PickOnly,
        Filter2,
        Filter3,
        GetCounts,
        UseParentFilterCode,
        Hours1,
        Hours2,
        Hours3,
        Hours4,
        Hours5,
        Hours6,
        ProjectNo,
        Bonus,
        PTS,
        IncludeChildContracts,
        FilterByItemGroup,
        ChildContractFilter,
        Cost,
        CostGroup,
        PackOnly,
        Bay,
        MultipleTests,
        RecidsList,
        QtysList,
        SessionId,
        UseParentAtOffHire,
        ActionID,
        OrderNo,
        ItemNo,
        Description,
        RecordType,
        /// <summary>
        /// Filter4 to Filter20 run in one block, but Filter, Filter2 and Filter3 sit earlier in the
        /// list, so a FilterN name's number cannot be worked out from N.
        /// </summary>
        Filter4,
        Filter5,
        Filter6,
        Filter7,
        Filter8,
        Filter9,
        Filter10,
        Filter11,
        Filter12,
        Filter13,
        Filter14,
        Filter15,
        Filter16,
        Filter17,
        Filter18,
        Filter19,
        Filter20,
        Complete,
        SubGrp,
        RemoveAccessories,
        GroupName,
        AddressLine1,
        AddressLine2,
        AddressLine3,
        AddressLine4,
        AllocationType,
        QtyToFollow,
        Overdue,
        CustomCheckbox1,
        CompleteTime,
        RouteItemRecIdList,
        PrintLocation,
        Location,
        PickingNumber,
        CollectionNumber,
        OffHireNumber,
        OffHireDate,
        OffHireType,
        TestCertificateNumber,
        Driver,
        SequenceGroup,
        DocumentNumber,
        EmailReport,
        MobileRecId,
        NewDocNo,
        CIRecId,
        WeekStart,
        CustomerSignature,
        JourneyNo,
        Cirecids,
        JourneyType,
        LastItem,
        Parameters,
        ParentItemNo,
        PFlag,
        ExchangeRecid,
        MandatoryTestInspection,
        DefectResult,
        ResultNumber,
        TestName,
        ResultText,
        FirstItem,
        DamagedQty,
        UnwantedQty,
        JSONParameter,
        TransNo,
        GroupRecId,
        RecIdList,
        ShowXhires,
        XHireItem,
        FilterByDepot,
        UpdateStockTakeParameters,
        SignatureId,
        RouteItemRecId,
        PushMessageItems,
        Source,
        IsSubGroup,
        UseMultiLanguageItemDescription,
        TheirRef,
        AcctName,
        GetItems,
        TreatPendingQuotesAsActualBookings,
        CurrentDueDate,
        CurrentColour,
        ServicePeriodType,
        LastDueDate,
        LastColour,
        PendingOffHire,
        JrnItemRecid,
        PushMessageRecId,
        UnChecked,
        FilterText,
        RouteHeaderRecId,
        AccountNo,
        JourneyStepReference,
        OHRNo,
        JourneyPOD,
        RecordInCompleteJob,
        ohinfomobilerecid,
        OriginalQty,
        OverrideStockCheck,
        FromAllocation,
        FilterOffHireItemsByDepot,
        CompleteWorkshopJob,
        NumberofContractsForOffHireItems,
        GoodsInOHRSupport,
        SplitID,
        LoggedInDepot,
        Notes,
        CustomFieldForNotes,
        ExtendedTests,
        SaveIncompleteTests,
        BookServiceIntoParentDepot,
        IsMultipleBarcodesOn,
        BackOrder,
        PartRequest,
        Supplier,
        SupplierPrice,
        QuantityBeyondRepair,
        CustomResult,
        OperatedPlantInspection,
        SerialNumber,
        GoodsInStageAfterJourney,
        LoggedDate,
        LoggedBy,
        ScreenMessage,
        SourceScreen,
        DeliveryCheckList,
        CollectionChecklist,
        LastUniqueContractNo,
        Metered,
        Meter,
        ServerFormatDate,
        OIRecID,
        ServicesOverridden,
        OverrideFailedTests,
        JobItemTestOverallResult,
        SetOffTime,
        ArrivedTime,
        AllowOnSiteRepair,
        ShowAllDepots,
        ShortDesc,
        UpdateWSJInternalNotes,
        ShowExtraWSJStatuses,
        PartialDeliveries,
        AttachedDocuments,
        ReportLayout,
        SalesItemsSold,
        AdditionalCharge,
        FirstCIRecID,
        CreateWSJInItemDepot,
        BinCode,
        RequiresApproval,
        UserIdTester,
        IsUnused,
        TestRecId,
        layout,
        depot,
        GrpCode,
        EntryDate,
        CIRecID,
        Checked,
        RecordId,
        Reference1,
        Reference2,
        Count,
        MultipleCount,
        bResults,
        Quantity,
        OrderRecId,
        UserName,
        CheckAvailabilityDepot,
        ContractNumber,
        ProdGroupLabour,
        Code,
        UseMultiLanguageItemDescriptions,
        MandatoryInspection,
        CreateUnavailabilityRequestByStockNo,
        deliverdepottransferitems,
        StringData,
        ContNo,
        IncludeItemsWithZeroQtyPicked,
        FilterByParentCode,
        FilterByModeAllocation,
        ChildContracts,
        PackingMode,
        ShowXHireItems,
        PushMessageItemRecId,
        GetPendingQuantities,
        JsonData,
        Comments,
        MobileRecid,
        Direction,
        ItemRecid,
        DocType,
        DepotCode,
        BookOutDetails,
        FilterByEndDatetime,
        FilterByStartDatetime,
        FilterByAnalysisCode,
        FilterByDesc2,
        FilterByDesc3,
        FilterByStatus,
        FilterByType,
        FilterByItemNo,
        FilterBySector,
        FilterByWOBranch,
        FilterByWOType,
        FilterByServiceStatus,
        FilterByUserField1,
        FilterByUserField2,
        FilterByUserField3,
        FilterByUserField4,
        FilterByUserField5,
        FilterByUserField6,
        FilterByUserField7,
        FilterByUserField8,
        ContractsIn,
        TransactionHeaderObject,
        ItemsIn,
        OffHireItemsNumberofContracts,
        AccountNumber,
        MultipleBarcodes,
        UseDescriptionWithLanguageCode,
        TestedBy,
        TestCarryOut,
        TestResults,
        TestMemo,
        TestPeriod,
        Configuration,
        Vordepot,
        LinkedRecId,
        Note,
        OverallTestResult,
        Signature,
        MultipleTestsatBookout,
        ItemTestCode,
        Reference,
        CheckForDepotOnTrans,
        PODFilterByDepot,
        SearchText,
        DateTime,
        Int_AuditTrailID,
        CorporateCreateWorkshopJobs,
        JSON,
        ProofOfDelType,
        ShowPODsWhichBelongToOtherDepots,
        TestResId,
        Result,
        DefectsResultNumber,
        DefectsTestName,
        DefectsResultText,
        DefectsFirstInResult,
        DefectType,
        TransactionId,
        SelectedCIRecid,
        StepTypecode,
        DocumentType,
        Jobno,
        DocumentBarcode,
        LastUniqueItemContract,
        ItemContsIn,
        JourneyBookingId,
        SupplierRecallStockNoteParameters,
        TransactionParameters,
        SelectFilter,
        BookinPostBackParams,
        ItemDataFilter,
        ItemFilterCheck,
        ItemFilterFields,
        ItemFilterCheck2,
        ItemFilterCheck3,
        ItemFilterCheck4,
        ItemFilterCheck5,
        ItemFilterCheck6,
        ItemFilterCheck7,
        ItemFilterCheck8,
        ItemFilterCheck9,
        ItemFilterCheck10,
        ItemFilterCheck11,
        ItemFilterCheck12,
        ItemFilterCheck13,
        ItemFilterCheck14,
        ItemFilterCheck15,
        ItemFilterCheck16,
        ItemFilterCheck17,
        ItemFilterCheck18,
        Name,
        Project,
        ItemCode,
        RecordID,
        DeviceID,
        QtyDamaged,
        QtyLost,
        QtyOK,
        DaysUnavail,
        ToBeServiced,
        Pending,
        JIRecid,
        Unchecked,
        OHInfoMobileRecid,
        GoodsInCheckingEnabled,
        OffHireItemsCustomField,
        BeyondRepair,
        StageOffHires,
        OIRecId,
        Branch,
        FirstCIRecId,
        GoodsInDate,
        OffHiresToEmail,
        MobileRecID,
        ExchangeItemRecid,
        DamageDescription,
        ActionType,
        ActionContractNumber,
        OffhireActionStatusType,
        ItemRecordID,
        ActionStatusType,
        ContractSearchBy,
        GroupFilter,
        ContractFilterMode,
        ChildContractNumberFilter,
        UseParentAsFilter,
        TestsNotYetExecuted,
        IncludeMandatoryInspection,
        UseMobileCollTests,
        MobileActionType,
        JobRecID,
        UserID,
        BookInType,
        OverrideShortages,
        InspRecID,
        BookingDate,
        GPAddressEnabled,
        BookingRecID,
        Search,
        MandatoryInspectionRequired,
        SessionType,
        ReferenceNo,
        SignatureWithLocation,
        SignatureLatitude,
        SignatureLongitude,
        SignatureStreet,
        SignatureCity,
        SignatureTown,
        SignaturePostCode,
        TimesheetNumber,
        ParentRecId,
        SignatureTime,
        SignedBy,
        SignatureNotes,
        DespMobRecID,
        InvoiceContract,
        Field1,
        SalesOrderSearchFilter,
        ItemNumber,
        SearchType,
        OverallPassFail,
        ResultsArray53,
        JobNumber,
        OverallPassFailText,
        OverallPassFailSSR,
        MutipleTests,
        ServiceTypeNumeric,
        UpdateServiceRecord,
        BayNumber,
        KitOutContract,
        Number,
        DelCol,
        CustomerSignatory,
        FreeText,
        NetSiteUTCDateTime,
        HasSignatureLocation,
        Manager,
        UseMultilang,
        SelectExtraStatuses,
        SearchFromDate,
        SearchToDate,
        ActCode,
        DocNo,
        InspMobileRecId,
        OffQty,
        OFFACTIONDATE,
        DueDate,
        xInspRecId,
        ItemGroup,
        IsXHireItem,
        FilterbyParent,
        IsSaleItemRequest,
        CopyQtyOK,
        ToShortNotSure,
        ContractUpdateReason,
        MessageId,
        TimeStamp,
        Comment,
        Ordno,
        /// <summary>
        /// Differs from DownloadNotes only by case, so it is a separate member with its own, later
        /// number.
        /// </summary>
        Downloadnotes,
        PlingDumpDescriptionsRequested,
        Orderno,
        Docno,
        InUser,
        SubGroup,
        serviceOverridden,
        IgnoreShortage,
        JsonParameterList,
        PGrpCode,
        Acct,
        OverridePermanentAccessory,
        ContType,
        ParamsData,
        PODMatchDocNo,
        StartFromBypassSignatureCheck,
        HireHistoryID,
        CostType,
        Group,
        Contract,
        Transporter,
        User,
        InspRecid,
        OriginalDepot,
        NewMeter,
        Override,
        PodNo,
        ParametersJSON,
        /// <summary>
        /// Zero is a member name, not the value 0; its number comes from its position, and 0 is
        /// None.
        /// </summary>
        Zero,
        ImageType,
        ImageDetails,
        Mobile,
        ContItemRecid,
        OHR,
        LineIdentifier,
        ContractFilter,
        ContractGroupFilter,
        ItemFilterType,
        Language,
        FilterSearchText,
        PodType,
        UpdateOffHirePendingFlagParameters,
        StepId,
        ElsaRaRecId,
        Permanent,
        /// <summary>
        /// Distinct from Recid, RecordId, RecordID and RecID elsewhere in this list. C# names are
        /// case-sensitive, so each spelling is its own member with its own number. Enum.Parse with
        /// ignoreCase set can match more than one of them.
        /// </summary>
        RecId,
        OverrideShortage,
        NewRecId,
        Pick,
        LoadingMode,
        UserDepot,
        OrderNumber,
        OrderStatus,
        MobileId,
        ActionDateTime,
        PODLocationCaptureCompleted,
        PODLocationLatitude,
        PODLocationLcongitude,
        CustomCheckBox1,
        Key,
        DamagedQuantity,
        NotUsedQty,
        OriginalQuantity,
        ParentId,
        CommitDate,
        ParentMobileId,
        SignatureCaptureCompleted,
        OrderLineRecId,
        param_StockActionType,
        param_ActionDate,
        param_DateOut,
        param_ContNo,
        NoteType,
        NoteParentId,
        NoteText,
        NoteSearchId,
        param_DriverNo,
        param_ReturnDateOut,
        param_Lhrs,
        param_Dhrs,
        param_Plantd,
        param_Miles,
        param_Expenses,
        param_Fuel,
        param_Username,
        param_StockReturnFuel,
        param_StockReturnMiles,
        param_isDouble,
        param_LabourCost,
        param_CostGroupCode,
        param_CostGroup,
        param_RecId,
        IncludeMandatoryInspections,
        DeliveryChecklist,
        param_ActionImageType,
        param_ActionText1,
        ContractPrepListItemRecId,
        ContractItemRecID,
        pid,
        pqty,
        Item,
        LiveAllocation,
        IssueNo,
        ReturnDate,
        OverrideCompleteCheck,
        WorkshopSaveExtendedTests,
        AllowFittersToSaveWorkshopJobs,
        WorkshopJobInternalNote,
        AppendWorkshopJobInternalNote,
        AllowChangeStatusWhenCompletingWSJ,
        AllowPartialDels,
        SerializedAttachedDocuments,
        CreateItemWithZeroStockLevel,
        SourceDepot,
        AllocationDescription,
        ParentRECID,
        BookingItemRECID,
        IsRetrospective,
        Chargeable,
        Day,
        /// <summary>
        /// Hours7 and Hours8 sit far from Hours1 to Hours6, so their numbers do not follow on from
        /// Hours6.
        /// </summary>
        Hours7,
        Hours8,
        JobComplete,
        FirstTimeOnSite,
        LastTimeOffSite,
        FaultReportNo,
        TimesheetAutoCode,
        TimesheetWebRef,
        RecID,
        ActionNotes,
        UseBarCode,
        ConfirmBookInOutItemFromOtherDepot,
        DepNo,
        EMailTo,
        TQty,
        OverrideStockShortage,
        NewRECID,
        IsItemCollection,
        BuyingPrice,
        IssueToDepot,
        AllocationItemNo,
        ToFollowQty,
        BookingRecId,
        TranRecId,
        BookingItemRecId,
        EmailType,
        Email,
        ImageSource,
        JourneyNumber,
        CollectionNumberLong,
        WOPJobNo,
        MobileActionRecId,
        OnsiteTime,
        OffsiteTime,
        SignatureAvailable,
        NoSignatureReason,
        SignedName,
        PERSONALCOMPLETEDLATER,
        DateValue,
        DelNo,
        CollNo,
        TranNo,
        TestDefinitionDepot,
        TestDefinitionLayout,
        PrintStatus,
        BatchID,
        /// <summary>
        /// Last member, so a name added below it takes the next number without shifting any
        /// existing one.
        /// </summary>
        StockNumber
    }
    /// <summary>
    /// Starts at Contract = 1, so 0 has no name. TimesheetEntry is 6, and Driver is set to 8,
    /// leaving 7 unnamed. The rest count on to Enquiry at 25.
    /// </summary>
    public enum ParentType
    {
        Contract = 1,
        WorkshopJob,
        Test,
        SalesOrder,
        StockItem,
        TimesheetEntry,
        Driver = 8,
        JourneyStep,
        RouteHeader,
        DepotTransfer,
        PurchaseOrder,
        OperatedPlant,
        TestInstance,
        PackingAllocation,
        ServiceSchedule,
        TestRecord,
        WorkOrder,
        WorkShop,
        SalesInvoice,
        DeliverySheet,
        Delivery,
        PurchaseOrderHeader,
        WorkShopItem,
        Enquiry,
        /// <summary>
        /// Alias of TimesheetEntry (6) that differs only in the case of one letter; the two compare
        /// equal.
        /// </summary>
        TimeSheetEntry = TimesheetEntry
    }
    public static class PhotoEnums
    {
        /// <summary>
        /// Only 0, 1, 2 and 7 are used. WSHistory, Workshop and WOP share 1, and TestHistory,
        /// TestWorkshop and Test share 2. SignatureImage is 7, leaving 3 to 6 unnamed.
        /// </summary>
        public enum ImageType
        {
            NotSet,
            WSHistory,
            TestHistory,
            SignatureImage = 7,
            TestWorkshop = TestHistory,
            Test = TestHistory,
            Workshop = WSHistory,
            WOP = WSHistory
        }
    }
    /// <summary>
    /// Matches DropOffCrossHireItemsResult through MissingPopItemRecid (3); from
    /// MissingContItemCrossHire at 4 onward, each shared name is one higher than there.
    /// </summary>
    public enum PickUpCrossHireItemsResult
    {
        Success,
        NullCrossHireItemsParameter,
        MissingPopItem,
        MissingPopItemRecid,
        MissingContItemCrossHire,
        MissingPurchaseOrderParameter,
        CannotFindPurchaseOrder,
        MissingMobileActionParameter
    }
}
