/*
 * Holds the mobile system option set as one SQLite-mapped row: mostly feature flags, with some
 * counts, rates and free-text settings, and several text columns compared without regard to case.
 * Besides plain storage it derives values from its own flags. GetSearchConfig builds a search
 * configuration from the eight Search flags, and ConfiguredSearchingEnabled reports whether any of
 * them is on. GetFilterByModeAllocation and GetFilterByModeOffHire give a filter mode number, also
 * reading the session's product type. Nothing here checks ranges or links between paired settings.
 */
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class MobileSystemOptions : CommonData.Models.ModelBase
    {
        /// <summary>
        /// Static, so it belongs to the class rather than to a row, and every caller reads the same
        /// 100; nothing in this class compares ImageCompressionRate or SignatureCompressionRate
        /// against it.
        /// </summary>
        public static readonly int MaxImageCompressionRate = 100;

        /// <summary>
        /// Nocase collation makes SQLite compare and sort this column without regard to letter
        /// case; the same attribute marks the other text options below that carry it.
        /// </summary>
        [Collation("nocase")]
        public string MessageDeclineReasons { get; set; }
        public bool DownloadNotes { get; set; }
        public bool SyncStockServiceRepairHistory { get; set; }
        public bool SyncTestDefinitions { get; set; }
        public bool ContractOffhireSignature { get; set; }
        public bool DownloadPushMessageRelatedData { get; set; }
        public bool UseCollectionOffhire { get; set; }
        public bool UseOHNCOffhire { get; set; }
        /// <summary>
        /// Plain integers with no range check here; zero or negative values pass through unchanged
        /// to whatever reads them.
        /// </summary>
        public int FailedTransactionAttempts { get; set; }
        public int FailedTransactionDelay { get; set; }
        public bool CaptureSignatureLocations { get; set; }
        /// <summary>
        /// Signature text columns, one per flow, each held as its own string, so an unset one reads
        /// as null rather than empty.
        /// </summary>
        [Collation("nocase")]
        public string DeliverySignatureText { get; set; }
        [Collation("nocase")]
        public string CollectionSignatureText { get; set; }
        [Collation("nocase")]
        public string ExchangeSignatureText { get; set; }
        [Collation("nocase")]
        public string OffhireSignatureText { get; set; }
        [Collation("nocase")]
        public string FitterSignatureText { get; set; }
        [Collation("nocase")]
        public string FitterPartCompleteSignatureText { get; set; }
        [Collation("nocase")]
        public string ContainerFormat { get; set; }
        /// <summary>
        /// A flag with a companion integer rate; the class stores both independently, so a rate may
        /// be set while its flag is off.
        /// </summary>
        public bool LiveAllocations { get; set; }
        public int LiveAllocationRefreshRate { get; set; }
        public bool FilterByParentCode { get; set; }
        public bool MandatoryMeterReadingAllocation { get; set; }
        public bool TestSignature { get; set; }
        [Collation("nocase")]
        public string ContainerItemGroup { get; set; }
        public bool IdentifyNonUniqueAccessories { get; set; }
        public bool ShowGroupFilterAutomatically { get; set; }
        public bool AllocateToActiveSGTemplates { get; set; }
        public bool AllocateByProjectGroup { get; set; }
        public bool OffhireByProjectGroup { get; set; }
        [Collation("nocase")]
        public string SystemEmailFrom { get; set; }
        [Collation("nocase")]
        public string SystemEmailTo { get; set; }
        public bool CaptureItemImages { get; set; }
        public bool CaptureItemImagesWrkShop { get; set; }
        [Collation("nocase")]
        public string DamageDescriptions { get; set; }
        public bool MandatoryMeterReadings { get; set; }
        public bool AllocationCannotAdd { get; set; }
        public bool PreserveImages { get; set; }
        public bool UsePackageGroups { get; set; }
        public bool DontValidateJourneyDates { get; set; }
        public bool MultilevelContainers { get; set; }
        public bool UseBays { get; set; }
        public bool TimesheetOnly { get; set; }
        public bool MultipleTestsatBookout { get; set; }
        [Collation("nocase")]
        public string ChecklistTerms { get; set; }
        public bool FilterByParentAtOffhire { get; set; }
        public bool ShowItemMemo { get; set; }
        public bool MultiSelectBays { get; set; }
        public bool TwoSignatures { get; set; }
        public bool DefectOnDelivery { get; set; }
        public bool ConfirmJrnSteps { get; set; }
        public bool ValidateServiceDueAllocations { get; set; }
        [Collation("nocase")]
        public string CustomCheckBox1 { get; set; }
        public bool AllocateFromGroupDepot { get; set; }
        public bool EnableNfc { get; set; }
        public bool SignatureCapture { get; set; }
        public bool ServiceVisit { get; set; }
        public bool EmailReports { get; set; }
        public bool AddItemsAsAccessories { get; set; }
        /// <summary>
        /// Integer interval with no unit or bounds enforced here.
        /// </summary>
        public int LocationUpdateInterval { get; set; }
        public bool LiveOffHire { get; set; }
        public int LiveOffHireRefreshRate { get; set; }

        public bool LiveDepotTransferAllocation { get; set; }
        public int LiveDepotTransferRefreshRate { get; set; }
        public bool DepotTransferSignatures { get; set; }
        public bool AllowCustomerStockCreation { get; set; }
        /// <summary>
        /// Stored as given; zero when never set, since an int defaults to 0.
        /// </summary>
        public int ImageCompressionRate { get; set; }
        public int SignatureCompressionRate { get; set; }
        public bool ShowXHireItems { get; set; }
        public bool DontFilterPODByDepot { get; set; }
        public bool ShowContractHeaderMemo { get; set; }
        /// <summary>
        /// Flag and threshold pair; the threshold is a bare int with no unit fixed by this class.
        /// </summary>
        public bool ForceOfflineWhenLowSignal { get; set; }
        public int ForceOfflineSignalStrengthThreshold { get; set; }
        public bool AccountAddress { get; set; }
        public bool GoodsInXHireItemsOnJourneys { get; set; }
        public bool ForegroundServices { get; set; }
        public bool AutoEmailErrors { get; set; }
        public bool NonUniqueOffHiredAsGroup { get; set; }
        public bool UseOrderedByAsEmailDefault { get; set; }
        public bool ContractSearchAsWellAsBays { get; set; }
        public bool ReplaceItemsOnHireLoading { get; set; }
        public bool OffHireAtDropOff { get; set; }
        public bool UncheckedOnOffHire { get; set; }
        public bool RemovePassAllFromTests { get; set; }
        public bool NonUniqueQuantitiesPopup { get; set; }
        public bool FilterByItemGroupAllocation { get; set; }
        public bool FilterByItemGroupNameAllocation { get; set; }
        public bool FilterByItemGroupOffHire { get; set; }
        public bool FilterByItemGroupNameOffHire { get; set; }
        public bool ResetFiltersPerContract { get; set; }
        public bool GoodsInStageAfterJourney { get; set; }
        public bool ShowUnallocatedGroups { get; set; }
        /// <summary>
        /// Same flag and integer pattern: the rate is kept even when the flag is false.
        /// </summary>
        public bool CustomTransactionTimeout { get; set; }
        public int CustomTransactionTimeoutRate { get; set; }
        public bool UseDelEmailAsDefault { get; set; }
        public bool OverDeliverItems { get; set; }
        public bool SetWsjPartsAsRechargeable { get; set; }
        public bool ShowServiceItemMemo { get; set; }
        public bool SplitItemsByTypeOfService { get; set; }
        public bool OHRWhenDelivering { get; set; }
        public bool SlimmedDownTimesheets { get; set; }
        public bool HideAccessoriesInJrnStep { get; set; }
        public bool OnlyUpdateRouteItemStatus { get; set; }
        public bool MandatoryTestResultsDescriptions { get; set; }
        public bool ManualWsjTemplateSearch { get; set; }
        public bool ShowItemsMemoInOffHire { get; set; }
        public int OffHireMemoLimit { get; set; }
        public bool ConfirmDeliveryQuantities { get; set; }
        public bool AllowAnyItemAtAllocation { get; set; }
        /// <summary>
        /// Text setting without a collation attribute, so SQLite compares it with its default
        /// case-sensitive rules.
        /// </summary>
        public string StockLocationSeparator { get; set; }
        public bool SignatureAndEmailForIncompleteJobs { get; set; }
        public bool SaveJobsWhenNotComplete { get; set; }
        public int ConnectionWorkerRefreshRate { get; set; }
        /// <summary>
        /// These eight flags feed both GetSearchConfig and ConfiguredSearchingEnabled; a ninth
        /// search flag would need adding in both places to take effect.
        /// </summary>
        public bool SearchItemNo { get; set; }
        public bool SearchBarcode { get; set; }
        public bool SearchSerialNo { get; set; }
        public bool SearchEanNo { get; set; }
        public bool SearchSubGrpCode { get; set; }
        public bool SearchStockDesc1 { get; set; }
        public bool SearchStockDesc2 { get; set; }
        public bool SearchStockDesc3 { get; set; }
        public bool UpdateDeliveredQuantities { get; set; }
        public bool ConfirmContractOnHireFromMobile { get; set; }
        public bool OnlyAllocateToStockFromLoggedInDepot { get; set; }
        public bool OffHireItemsFromLoggedInDepot { get; set; }
        public bool AlternateImageCompression { get; set; }
        /// <summary>
        /// The one double among the options, stored as a floating-point value while the other
        /// counts here are ints.
        /// </summary>
        public double OffHireItemsNumberofContracts { get; set; }
        public bool CompleteWorkshopJob { get; set; }
        public bool FilterByAccountWhenIdentifyingContracts { get; set; }
        public bool GoodsInOHRSupport { get; set; }
        public int OffHireItemsCustomField { get; set; }
        public bool OnlyBookInFromTheLoggedInDepot { get; set; }
        public bool OnlyBookOutFromTheLoggedInDepot { get; set; }
        public bool DisableWorkshopTimerFacility { get; set; }
        public bool NameAndSignatureNotMandatory { get; set; }
        public bool SaveIncompleteTests { get; set; }
        public bool BookServiceIntoParentDepot { get; set; }
        public bool PORequest { get; set; }
        public bool SelectOffHireDate { get; set; }
        public bool ShowWorkshopAndTestHistory { get; set; }
        public bool WorkshopChargeCodes { get; set; }
        public bool ConvertToServiceRepair { get; set; }
        public bool ConvertToServiceRepairUpdateGoodsIn { get; set; }
        public bool EnabledApprovedParts { get; set; }
        public bool ShowErrorIndicator { get; set; }
        public bool TestDropDown { get; set; }
        public bool NotCounted { get; set; }
        /// <summary>
        /// Login flag with a separate Domain string; the class does not require Domain when the
        /// flag is set.
        /// </summary>
        public bool ActiveDirectoryLogin { get; set; }
        public string Domain { get; set; }
        public bool FinalInspection { get; set; }
        public bool CreateJobItemPerTestLine { get; set; }
        public bool ReEnterFitterComplete { get; set; }
        public bool EnterDepotFilter { get; set; }
        /// <summary>
        /// Width and height are held as strings, so any numeric parsing happens in the code that
        /// reads them.
        /// </summary>
        public string TagWidth { get; set; }
        public string TagHeight { get; set; }
        public bool ScanErrorLog { get; set; }
        public int DepotTransferTransactionTimeoutRate { get; set; }
        public bool DepotTransferCannotAddItems { get; set; }
        public bool OHRetainContractNumber { get; set; }
        /// <summary>
        /// These lower-camel flags follow the same storage rules as the rest; the first five start
        /// false on a new instance.
        /// </summary>
        public bool serviceVisitsShowDelAddr1 { get; set; }
        public bool serviceVisitsShowDelAddr2 { get; set; }
        public bool serviceVisitsShowDelAddr3 { get; set; }
        public bool serviceVisitsShowDelAddr4 { get; set; }
        public bool serviceVisitsShowAccountName { get; set; }
        /// <summary>
        /// Initializers make a new instance start with these four true while the surrounding
        /// serviceVisits flags start false; a row loaded from SQLite has its stored values set over
        /// them.
        /// </summary>
        public bool serviceVisitsShowContNo { get; set; } = true;
        public bool serviceVisitsShowDelName { get; set; } = true;
        public bool serviceVisitsShowDelPostcode { get; set; } = true;
        public bool serviceVisitsShowTimestamp { get; set; } = true;
        public bool serviceVisitsShowMemo { get; set; }
        public bool CannotOpenContractsInOtherDepots { get; set; }
        public bool ValidateServiceDueAllocationsCorp { get; set; }
        public bool ShowSetOffAndArrive { get; set; }
        public bool ConfirmBookInOutItemFromOtherDepot { get; set; }
        public bool AllowOnSiteRepair { get; set; }
        public bool WSJCostLinking { get; set; }
        public bool UpdateWSJInternalNotes { get; set; }
        public bool DoNotCreateEstimateWSJ { get; set; }
        public bool SelectExtraWSJStatuses { get; set; }
        public bool AdvancedAvailabilityChecksWSJ { get; set; }
        public string ImagesFilePath { get; set; }
        public bool SeeCollectionInstructionsOnDeliveries { get; set; }
        public bool CreateWSJInItemDepot { get; set; }
        public bool OHRAdditionalCharges { get; set; }
        public bool ShowBinLocationOnHireAllocationDetail { get; set; }
        public bool ShowBinLocationOnHireAllocationDetailCorporate { get; set; }
        public bool WriteTraceCodeToFile { get; set; }
        public bool WriteTraceCodeForIncompleteTests { get; set; }
        public bool WriteTraceCodeForDaybook { get; set; }
        public bool OHRDeliveryImages { get; set; }
        public string FilterKeyword { get; set; }
        public bool OverrideDamageAdmin { get; set; }

        /// <summary>
        /// Copies the eight search flags into a fresh AdvancedSearchConfig on every call, so edits
        /// to the returned object do not reach these options and later changes here do not reach an
        /// earlier result.
        /// </summary>
        public AdvancedSearchConfig GetSearchConfig()
        {
            // SearchSubGrpCode lands in a property named SearchSubGrpCodeNo; every other flag
            // keeps its name.
            return new AdvancedSearchConfig()
            {
                SearchItemNo = SearchItemNo,
                SearchBarcode = SearchBarcode,
                SearchSerialNo = SearchSerialNo,
                SearchEanNo = SearchEanNo,
                SearchSubGrpCodeNo = SearchSubGrpCode,
                SearchStockDesc1 = SearchStockDesc1,
                SearchStockDesc2 = SearchStockDesc2,
                SearchStockDesc3 = SearchStockDesc3,
            };
        }

        /// <summary>
        /// True when at least one of the same eight flags is on; for example, only SearchBarcode
        /// set gives true, and none set gives false.
        /// </summary>
        public bool ConfiguredSearchingEnabled
        {
            get
            {
                return (SearchItemNo || SearchBarcode || SearchSerialNo || SearchEanNo || SearchSubGrpCode || SearchStockDesc1 || SearchStockDesc2 || SearchStockDesc3);
            }
        }

        /// <summary>
        /// Turns the two allocation filter flags into a mode number: 1 for the item group flag, 2
        /// for the group name flag when the product is Corporate, otherwise 0.
        /// </summary>
        public int GetFilterByModeAllocation(Interfaces.IAppServices session)
        {
            // Checked first, so when both flags are on the result is 1 and the session is never
            // read; session is dereferenced only when this flag is false, so a null session throws
            // only on that path. Example: group flag off, name flag on and product not Corporate
            // gives 0.
            if (FilterByItemGroupAllocation)
                return 1;
            else if (FilterByItemGroupNameAllocation && session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.Corporate)
                return 2;
            else
                return 0;
        }

        /// <summary>
        /// Same three-way mapping as GetFilterByModeAllocation, read from the off-hire pair of
        /// flags: item group gives 1, group name on a Corporate product gives 2, anything else
        /// gives 0.
        /// </summary>
        public int GetFilterByModeOffHire(Interfaces.IAppServices session)
        {
            // Precedence matches the allocation version: with both off-hire flags on, the result
            // is 1 whatever the product type.
            if (FilterByItemGroupOffHire)
                return 1;
            else if (FilterByItemGroupNameOffHire && session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.Corporate)
                return 2;
            else
                return 0;
        }
    }
}
