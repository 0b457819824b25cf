/*
 * Holds the fixed codes that the mobile data layer shares with the back-office data. These are
 * numeric status, type and result codes, lookup table identifiers, workshop transition labels and
 * the keys of system options. Nothing here runs. Every member is a const, so the compiler copies
 * each value into every assembly that uses it, and a changed value only takes effect once those
 * callers are rebuilt. Several families reuse the same small numbers, so a value means something
 * only next to the field it is compared with. Some names reappear in OfficeConstants and
 * SharedConstants, not always with the same value.
 */
using System;

namespace elsaRa.Mobile.CommonData.Constants
{
    /// <summary>
    /// Every member is const and therefore implicitly static, so members are read through the type
    /// name and no instance is needed.
    /// </summary>
    public class CorporateConstants
    {
        /// <summary>
        /// Being const, this text is copied into each referencing assembly at build time, so all of
        /// them must be rebuilt together after a change or they will hold different keys.
        /// </summary>
        public const String PasswordEncryptionKey = "PASSWORD_ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Recall levels, together with SupplierRecalLevelActive further down: 0 active, 1
        /// complete, 2 inactive. These two are int while Active is decimal, and int widens to
        /// decimal implicitly, so all three compare with the nullable decimal Level of
        /// ISupplierRecall.
        /// </summary>
        public const int SupplierRecalLevelComplete = 1;
        public const int SupplierRecalLevelInActive = 2;

        /// <summary>
        /// Labels for moving an item into a workshop state. The two on-site entries start with
        /// "Book In" rather than "Into", so text matching must use each constant whole rather than
        /// a shared prefix.
        /// </summary>
        public const String IntoRepair = "Into Repair";
        public const String IntoService = "Into Service";
        public const String IntoSupplierRecall = "Into Supplier Recall";
        public const String IntoOnSiteRepair = "Book In On-Site Repair";
        public const String IntoOnSiteService = "Book In On-Site Service";
        /// <summary>
        /// Table identifiers. The text is not always the member name, e.g. the product group table
        /// is ProdGrp.
        /// </summary>
        public const String TestDefTableId = "TestDef";
        public const String ItemStatusTableId = "ItemStatus";
        public const String ProdGroupTableId = "ProdGrp";
        public const String ServiceTypeTableId = "ServiceType";

        /// <summary>
        /// Meter reading source codes are not declared in numeric order. Screen is 1, off-hire 2,
        /// hire item 3, out-of-service repair 4 and OHR 6, and 5 is not named here, so a new source
        /// must be checked against the values, not the order of lines.
        /// </summary>
        public const int MeterReadingsScreenSource = 1;
        public const int MeterReadingsOffHireSource = 2;
        public const int MeterReadingsOHRSource = 6;
        public const int MeterReadingsOutOfServiceRepairSource = 4;
        public const int MeterReadingsHireItem = 3;

        /// <summary>
        /// Both use 0 for success, the same value as GoodsInHopSuccess and
        /// OfficeConstants.GoodsInHOPSuccess, so a zero result reads as success across all of them.
        /// </summary>
        public const int CreateMobileActionSuccess = 0;
        public const int IssueStockSuccess = 0;

        /// <summary>
        /// Goods-in result codes: 0 is success, and 1 to 7 each name one condition that stops the
        /// step, from a missing contract to an item on an off-hire request. A caller that only
        /// needs success or failure can test against 0.
        /// </summary>
        public const int GoodsInHopSuccess = 0;
        public const int GoodsInHOPContractDoesNotExist = 1;
        public const int GoodsInHOPContractCompletedOrAbandoned = 2;
        public const int GoodsInHopItemNotOnHire = 3;
        public const int GoodsInHopOrderIsLocked = 4;
        public const int GoodsInHopQuantityToOffHireExceedsQuantityOnhire = 5;
        public const int GoodsInHopItemsLocked = 6;
        public const int GoodsInHopCannotGoodsInanitemonanOHR = 7;
        /// <summary>
        /// Composition type 1 for a sub group; it is a separate family from the goods-in codes
        /// around it.
        /// </summary>
        public const int SG_COMPOSITION_TYPE_SUB_GROUP = 1;

        /// <summary>
        /// Option keys. The key text often differs from the member name, e.g.
        /// SystemOptionAllowAnyItemAtAllocation holds OPT_ALLOWDIFFSUBGRP, so search by value when
        /// tracing an option.
        /// </summary>
        public const string SystemOptionUseMultiLangDesc = "OPT_USEMULTILANGDESCS";
        public const String SystemOptionUseForwardPlanning = "OPT_FORWARDPLAN";

        public const String SystemOptionCreateStockHistory = "OPT_CREATESTKHISTORY";
        public const String SystemOptionNoChain = "OPT_NOCHAIN";
        /// <summary>
        /// Same key as SystemOptionUseAlternateServiceTypes further down, so both members refer to
        /// one option.
        /// </summary>
        public const String SystemOptionAlternateServicing = "OPT_USEALTERNATESERVICETYPES";
        public const String SystemOptionUseColourPaletteServicing = "OPT_USECOLOURPALETTESERVICE";
        public const String SystemOptionAutomateServiceBookInAndOut = "OPT_AUTOBOOKINOUT";
        public const String SystemOptionUseVirtualStatus = "OPT_USEVIRTUALSTATUS";
        public const String SystemOptionGroupTransportBookings = "OPT_GROUPEDTRANSPORTBOOKINGS";
        public const String SystemOptionConfirmFuel = "OPT_CONFIRMFUELITEMSBEFOREINV";
        public const String SystemOptionAllowAnyItemAtAllocation = "OPT_ALLOWDIFFSUBGRP";
        public const string SystemOptionsUseExtendedTestDefinitions = "OPT_USEEXTENDEDTESTDEFINITIONS";
        public const string SystemOptionAccountDamageInvoiceRun = "OPT_ACCOUNTDAMAGESINVRUN";
        public const string SystemOptionUseOnlineDepots = "OPT_ONLINEDEPOTS";
        public const string SystemOptionUseHireDepotAsCC = "OPT_USEHIREDEPOTASCC";
        public const string SystemOptionsDivisionalRevenuePostings = "OPT_DIVISIONALREVENUEPOSTINGS";
        public const String SystemOptionPartialDels = "OPT_PARTDELS";
        public const String SystemOptionDamageAdmin = "OPT_USEDAMAGEADMIN";
        public const String SystemOptionUseAWSS3Storage = "OPT_USEAWSS3STORAGE";
        public const String SystemOptionMakeModelSubgroups = "OPT_MAKEMODELSUBGROUPS";
        public const String SystemOptionUseFuelManagement = "OPT_USE_FUEL_MANAGEMENT";
        public const String SystemOptionCompleteOHRonJourneyDropOff = "OPT_AUTO_OHR_ON_CONFIRM_JRN";
        public const String SystemOptionReturnToLoggedInDepot = "OPT_OHLOGDEPOT";
        /// <summary>
        /// Same key as SystemOptionAllowContractReturnDepot below, while
        /// SystemOptionReturnToLoggedInDepot holds a different key.
        /// </summary>
        public const String SystemOptionReturnToContractDepot = "OPT_ALLOWCONTRETDEPOT";

        public const String SystemOptionConsolidatedOHR = "OPT_OHREQCONSOLIDATIONSCR";
        public const String SystemOptionChargesAtGoodsIn = "OPT_CHARGESATGOODSIN";
        public const String SystemOptionExchangeOHR = "OPT_EXCHANGEOHREQUEST";
        public const String SystemOptionNoInvAtOHIfCash = "OPT_NOINVATOFFHIREIFCASH";
        public const String SystemOptionNoInvAtExIfCash = "OPT_NOINVATEXCHANGEIFCASH";
        public const String SystemOptionAutoDRCForCIS = "OPT_AUTODRCFORCIS";
        public const string SystemOptionMeterReadingValidation = "OPT_METERREADINGVALIDATION";
        public const string SystemOptionAutoChangeDateXHPO = "OPT_AUTOCHANGEDATEONRELATEDXHIREPO";
        public const String SystemOptionAltPOP = "OPT_ALTPOPMODULE";
        public const String SystemOptionNoChargeExchange = "OPT_NOCHARGEEXCHANGE";
        public const String SystemOptionNoZeroCredits = "OPT_NOZEROVALUECREDITS";
        public const String SystemOptionFlushPopCngToHOP = "OPT_FLUSHPOPCNGTOHOP";
        public const String SystemOptionRepeatBillSales = "OPT_REPEATBILLSALESINJOURNEY";
        public const String SystemOptionStockCheckXHires = "OPT_STOCKCHECKXHIRES";
        public const String SystemOptionMultiDepot = "OPT_MULTIDEPOT";
        public const String SystemOptionAllowCashInInvRun = "OPT_ALLOWCASHININVRUN";
        public const String SystemOptionOHRNotesToCont = "OPT_OHRNOTESTOCONT";
        public const String SystemOptionTrackEmpHols = "OPT_TRACKEMPHOLS";
        public const String SystemOptionCalcLieuDaysWholeDays = "OPT_CALCLIEUDAYSINWHOLEDAYSONLY";
        public const String SystemOptionOHSelectCollection = "OPT_OHSELECTCOLLECTION";
        public const String SystemOptionTransportDiscountable = "OPT_TRANSPORTDISCOUNTABLE";
        public const String SystemOptionProjectNumberMandatory = "OPT_PROJECTNUMBERMANDATORY";
        public const String SystemOptionInsuranceNotDiscountable = "OPT_INSNONEDISCOUNTABLE";
        public const String SystemOptionAltEUVATRules = "OPT_ALTEUVATRULES";
        public const String SystemOptionNorthAmericanTax = "OPT_NORTHAMERICANTAX";
        public const String SystemOptionCalculateVATOnGross = "OPT_CALCULATEVATONGROSS";
        public const String SystemOptionUseCreditInvoiceRun = "OPT_USECREDITINVOICERUN";
        public const String SystemOptionUseCountryLevelServiceTypes = "OPT_USECOUNTRYLEVELSERVICETYPES";
        public const String SystemOptionExtendedServiceWarnings = "OPT_EXTSERVICEWARNINGS";
        public const String SystemOptionDontShowServicePopup = "OPT_NOSHOWSERVPOPUP";
        public const String SystemOptionMustHaveStock = "OPT_MUSTHAVESTOCK";
        /// <summary>
        /// Unique items have two separate scopes, depot and region, each with its own key.
        /// </summary>
        public const String SystemOptionUniqueMustBeInUsersDepot = "OPT_UNIQUEMUSTBEINUSERSDEPOT";
        public const String SystemOptionUniqueMustBeInUsersRegion = "OPT_UNIQUEMUSTBEINUSERSREGION";
        /// <summary>
        /// Duplicates the key of SystemOptionReturnToContractDepot.
        /// </summary>
        public const String SystemOptionAllowContractReturnDepot = "OPT_ALLOWCONTRETDEPOT";
        public const String SystemOptionAlwaysCheckItems = "OPT_ALWAYSCHECKITEMS";
        public const String SystemOptionDepotTransferAllowServRep = "OPT_TRANSSERVREP";

        /// <summary>
        /// Duplicates the key of SystemOptionAlternateServicing.
        /// </summary>
        public const String SystemOptionUseAlternateServiceTypes = "OPT_USEALTERNATESERVICETYPES";
        public const String SystemOptionShortageCheckExempt = "OPT_SHORTAGECHECKEXEMPT";
        public const String SystemOptionForwardPlanDepotTransfers = "OPT_FORWARDPLANDEPOTTRANSFERS";
        public const String SystemOptionUpdateUsageInInvRun = "OPT_UPDATEUSAGEININVRUN";
        public const String SystemOptionDefInRun = "OPT_DEFINRUN";
        public const String SystemOptionWSJInInvRun = "OPT_INCLUDEWSJASPARTOFINVRUN";
        public const String SystemOptionOHSaleItemsAsSoldNotReturned = "OPT_OHSALEITEMSASSOLD";
        /// <summary>
        /// These two keys are in mixed case, unlike most others. C# string equality is
        /// case-sensitive unless a comparer says otherwise, so the text must be copied exactly.
        /// </summary>
        public const String SystemOptionCannotOffHireBeforeDelDate = "OPT_CannotOffHireBeforeDelDate";
        public const String SystemOptionTestCertsMustBeApproved = "OPT_TestCertsMustBeApproved";
        public const String SystemOptionAllowWorkshopServiceAndRepairs = "OPT_LINKTOWORKSHOP";
        public const String SystemOptionAlwaysCreateInWorkshopJob = "OPT_ALWAYSCREATEINWS";
        public const String SystemOptionDefaultToCollectionAddress = "OPT_WOPCOLLECTIONDEFAULT";
        /// <summary>
        /// Length limit of an item number, 20 characters.
        /// </summary>
        public const int MaxItemNumberLength = 20;
        /// <summary>
        /// Table id and field name for language descriptions of damage codes.
        /// </summary>
        public const string LangDescDamageCodesTableID = "DAMAGECODES";
        public const string LangDescFieldNameName = "Name";
        public const string ManualTileType = "Misc";
        /// <summary>
        /// Transport booking codes: 12 for an unconfirmed collection and 2 for an OHNC collection;
        /// no other booking codes are named here.
        /// </summary>
        public const int TranBookUnConfirmedCollection = 12;
        public const int TranBookOHNCCollection = 2;

        /// <summary>
        /// History type codes are decimal, so they compare with decimal values with no cast.
        /// Pending and settled states have separate codes: repair 2 against pending 20, service 3
        /// against 21, own use 34 against 33, and depot transfer 9 against pending 70 and incoming
        /// 71. A test for one of them therefore never matches its pair.
        /// </summary>
        public const decimal HistoryTypeHireRevenue = 1;
        public const decimal HistoryTypeRepair = 2;
        public const decimal HistoryTypeService = 3;
        public const decimal HistoryTypeOnSiteServiceRepair = 4;
        public const decimal HistoryTypeCallback = 8;
        public const decimal HistoryTypeDepotTransfer = 9;
        public const decimal HistoryTypeStocktransfer = 10;
        public const decimal HistoryTypeHireCredit = 19;
        public const decimal HistoryTypePendingRepair = 20;
        public const decimal HistoryTypePendingService = 21;
        public const decimal HistoryTypePendingCallback = 26;
        public const decimal HistoryTypePendingOwnUse = 33;
        public const decimal HistoryTypeOwnUse = 34;
        public const decimal HistoryTypeInTransit = 40;
        public const decimal HistoryTypeMessageQueueServiceHolder = 60;
        public const decimal HistoryTypePendingDepotTransfer = 70;
        public const decimal HistoryTypeIncomingDepotTransfer = 71;
        public const decimal HistoryTypePendingQuarantineTestRecord = 88;
        public const decimal HistoryTypeCompleted = 95;

        /// <summary>
        /// Period type codes 0 to 7. 0 means none, 1 to 4 name days lapsed, days usage, hours and
        /// miles, and 5 to 7 name year, PAT and colour palette.
        /// </summary>
        public const decimal PeriodTypeNone = 0;
        public const decimal PeriodTypeDaysLapsed = 1;
        public const decimal PeriodTypeDaysUsage = 2;
        public const decimal PeriodTypeHours = 3;
        public const decimal PeriodTypeMiles = 4;
        public const decimal PeriodTypeYear = 5;
        public const decimal PeriodTypePAT = 6;
        public const decimal PeriodTypeColourPalette = 7;



        /// <summary>
        /// Active is 0 and decimal, while Complete 1 and InActive 2 above are int; comparisons
        /// still work because int widens to decimal.
        /// </summary>
        public const decimal SupplierRecalLevelActive = 0;

        /// <summary>
        /// Stock types 0 to 5; 0 is also the decimal default, so an unset value reads as hire.
        /// </summary>
        public const decimal StockTypeHire = 0;
        public const decimal StockTypeSale = 1;
        public const decimal StockTypeFAR = 2;
        public const decimal StockTypeSold = 3;
        public const decimal StockTypeLost = 4;
        public const decimal StockTypeCrew = 5;

        /// <summary>
        /// Item types continue from 6, skip 9 and resume at 10. OfficeConstants gives
        /// StockItemTypeScrapped 6 and StockItemTypeReturned 7, against 7 and 8 here, so the two
        /// classes cannot be swapped for these names.
        /// </summary>
        public const decimal StockItemTypeTemplate = 6;
        public const decimal StockItemTypeScrapped = 7;
        public const decimal StockItemTypeReturned = 8;
        public const decimal StockItemTypeConsumable = 10;
        public const decimal StockItemTypeParts = 11;

        /// <summary>
        /// The OHNC code depends on where it is stored: 0 here, 6 in OHInfoOHNCCurrStatus and 3 in
        /// DocTranTypeOHNC.
        /// </summary>
        public const decimal OHROHNCStatus = 0;

        /// <summary>
        /// Off-hire stock status: 0 available, 1 on hire, 2 in repair; 2 equals
        /// OfficeConstants.StockStatusRepair.
        /// </summary>
        public const decimal StockOHStatusAvailable = 0;
        public const decimal StockOHStatuOnHire = 1;
        public const decimal StockOHStatusInRepair = 2;

        public const decimal OHInfoOHNCCurrStatus = 6;
        /// <summary>
        /// Accounts product codes 0 to 5, one per product. 0 is the int default, so an unset field
        /// reads as the first product.
        /// </summary>
        public const int AccountsProductSageLine50 = 0;
        public const int AccountsProductSageLine100 = 1;
        public const int AccountsProductSageMicrosoftGreatPlains = 2;
        public const int AccountsProductODBC = 3;
        public const int AccountsProductSAP = 4;
        public const int AccountsProductALT = 5;
        public const int DocHistLinkStock = 5;
        public const decimal DocTranTypeOHNC = 3;

        /// <summary>
        /// Purchase order reason codes 0 to 2; an unset int reason reads as routine maintenance.
        /// </summary>
        public const int POReasonRoutineMaintenance = 0;
        public const int POReasonCustomerDamage = 1;
        public const int POReasonUnknownValueEstimate = 2;


        /// <summary>
        /// Contract item types. 7 and 11 to 19 are not named. Sub group is 2, the same as
        /// OfficeConstants.ContItemTypeSubGroupBooking, and stages use 20.
        /// </summary>
        public const decimal ContItemTypeHire = 0;
        public const decimal ContItemTypeXHire = 1;
        public const decimal ContItemTypeSubGroup = 2;
        public const decimal ContItemTypeSale = 3;
        public const decimal ContItemTypeDocument = 4;
        public const decimal ContItemTypeText = 5;
        public const decimal ContItemTypeCrew = 6;
        public const decimal ContItemTypeSalesGroup = 8;
        public const decimal ContItemTypeDelivery = 9;
        public const decimal ContItemTypeCollection = 10;
        public const decimal ContItemTypeStage = 20;

        /// <summary>
        /// Disassembled stock has status 14. The unique flag is 1 and non-unique is 0.
        /// </summary>
        public const decimal StockStatusDisassembled = 14;
        public const decimal StockUnique = 1;
        public const decimal StockNonUnique = 0;
        /// <summary>
        /// Contract statuses: quote 0, entered 1, on hire 2, complete 4, abandoned 9. 3 and 5 to 8
        /// are not named here.
        /// </summary>
        public const decimal ContractStatusQuote = 0;
        public const decimal ContractStatusEntered = 1;
        public const decimal ContractStatusOnHire = 2;
        public const decimal ContractStatusComplete = 4;
        public const decimal ContractStatusAbandoned = 9;
        /// <summary>
        /// Adjustment is 4, the same as OfficeConstants.StkTranTypeAdjustment.
        /// </summary>
        public const decimal StkTransTypeAdjustment = 4;

        public const int MobileActionJobWizard = 2;

        //JobHdrTypes
        public const int JobHdrStatusEstimate = 0;
        /// <summary>
        /// Job header statuses are estimate 0, entered 1 and waiting invoice 7.
        /// </summary>
        public const int JobHdrStatusEntered = 1;

        public const int JobHdrStatusWaitingInvoice = 7;

        /// <summary>
        /// Job header types 1 to 4 as named, and 9 for abandoned, the same number that contract and
        /// contract item statuses use for abandoned.
        /// </summary>
        public const int JobHdrTypeCustomerEquipment = 1;
        public const int JobHdrTypeOwnEquipment = 2;
        public const int JobHdrTypeTemplate = 3;
        public const int JobHdrTypeBreakdown = 4;
        public const int JobHdrTypeAbandoned = 9;

        //JobItemIssueStatus
        public const int JobItemIssueStEntered = 1;
        /// <summary>
        /// After entered at 1, issued is 2 and returned is 3.
        /// </summary>
        public const int JobItemIssueStIssued = 2;
        public const int JobItemIssueStReturned = 3;

        //JobItemStatus
        public const int JobItemStatusEntered = 0;
        /// <summary>
        /// Completed is 10, not the next number after 0. The manual AwaitingInvoice status is 7,
        /// the same as JobHdrStatusWaitingInvoice.
        /// </summary>
        public const int JobItemStatusCompleted = 10;

        //JobItemManualStatus
        public const int JobItemManualStatusAwaitingInvoice = 7;

        /// <summary>
        /// Repair 1 and service 2 here equal JobItemRepairOfEquipment and JobItemServiceOfEquipment
        /// below.
        /// </summary>
        public const int WorkshopJobTypeRepair = 1;
        public const int WorkshopJobTypeService = 2;

        /// <summary>
        /// Job item kinds use 1 to 17 with no gaps, and direct allocations sit apart at 99, so a
        /// new kind would take 18 unless it reuses the gap before 99.
        /// </summary>
        public const int JobItemRepairOfEquipment = 1;
        public const int JobItemServiceOfEquipment = 2;
        public const int JobItemRepairOffHireRepair = 3;
        public const int JobItemRepairOffHireService = 4;
        public const int JobItemWarrantyWork = 5;
        public const int JobItemBOM = 6;
        public const int JobItemSuperSessions = 7;
        public const int JobItemCutDown = 8;
        public const int JobItemOther = 9;
        public const int JobItemBreakDown = 10;
        public const int JobItemOnHireRepair = 11;
        public const int JobItemOnHireService = 12;
        public const int JobItemPrepareForHire = 13;
        public const int JobItemPrepareForSale = 14;
        public const int JobItemAdditionalWork = 15;
        public const int JobItemStoresIssue = 16;
        public const int JobItemSupplierRecall = 17;

        public const int JobItemDirectAllocations = 99;


        /// <summary>
        /// Setting names for image storage; OfficeConstants declares the same two names with the
        /// same text.
        /// </summary>
        public const String ImagesFilePath = "ImagesFilePath";
        public const String SaveImagesAsFiles = "SaveImagesAsFiles";

        /// <summary>
        /// Document location kinds: 0 file path, 1 web address, 2 URL path.
        /// </summary>
        public const int contDocFilePath = 0;
        public const int contDocWebAddress = 1;
        public const int contDocURLPath = 2;

        /// <summary>
        /// Three-state option. 0 is unknown, so an int left at its default reads as unknown rather
        /// than off.
        /// </summary>
        public const int vStatusOptionUnknown = 0;
        public const int vStatusOptionOff = 1;
        public const int vStatusOptionOn = 2;

        /// <summary>
        /// Contract item statuses. 1 equals SharedConstants.ContItemOnHireStatus and
        /// OfficeConstants.ContItemStatusHire. 99 marks an estimate or quote, while OfficeConstants
        /// uses 20 for an office quote.
        /// </summary>
        public const int contItemStatusAllocated = 0;
        public const int contItemStatusOnHireDelivered = 1;
        public const int contItemStatusOffHired = 2;
        public const int contItemStatusExchanged = 5;
        public const int contItemStatusOHNC = 6;
        public const int contItemStatusTimesheetAwatingInvoice = 7;
        public const int contItemStatusGoodsIn = 8;
        public const int contItemStatusAbandoned = 9;
        public const int contItemStatusEstimateQuote = 99;

    }
}
