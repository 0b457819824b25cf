/*
 * Builds the app's local database schema. The static factory returns an office or a corporate
 * subclass, depending on the session's IsCorporate flag. Each level's UpdateTables override calls
 * its parent before creating its own tables. The shared tables therefore follow those of
 * AppBusinessDataBase, and the product-specific tables come last. The two subclasses differ only
 * in their extra tables, chiefly which stock item model is stored.
 */
using elsaRa.Mobile.AppBusinessServices;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Database;
using elsaRa.Mobile.Core.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.OHR;

namespace elsaRa.Mobile.Core.Database
{
    /// <summary>
    /// Abstract, so callers get an instance only from GetProductSpecificInstance or by constructing
    /// one of the two subclasses directly.
    /// </summary>
    public abstract class DataDB : AppBusinessDataBase
    {
        /// <summary>
        /// IsCorporate true gives DataDbCorporate and anything else gives DataDbOffice. Session
        /// must not be null because IsCorporate is read without a check.
        /// </summary>
        public static DataDB GetProductSpecificInstance(ISettingsManager session)
        {
            if (session.IsCorporate)
            {
                return new DataDbCorporate();
            }

            return new DataDbOffice();
        }

        /// <summary>
        /// Subclasses call this before adding their own tables, so the creation order is:
        /// AppBusinessDataBase tables, then this shared list, then the product-specific ones.
        /// </summary>
        protected override void UpdateTables()
        {
            // Must run first so the inherited tables are still created. Dropping this call would
            // leave only the shared and product tables.
            base.UpdateTables();

            // Each line creates the table for one model type, in the order listed. A model used by
            // both products goes in this list; a model for one product only goes in that
            // subclass's override.
            DB.CreateTable<Barcode>();
            DB.CreateTable<Contract>();
            DB.CreateTable<ContractItem>();
            DB.CreateTable<Depot>();
            DB.CreateTable<DepotAccess>();
            DB.CreateTable<DownloadItem>();
            DB.CreateTable<Note>();
            DB.CreateTable<Order>();
            DB.CreateTable<OrderItem>();
            DB.CreateTable<ProofOfDel>();
            DB.CreateTable<ProofOfDelImage>();
            DB.CreateTable<UserLicence>();
            DB.CreateTable<MobileSystemOptions>();
            DB.CreateTable<PushMessage>();
            DB.CreateTable<StockItemServiceRecord>();
            DB.CreateTable<StockItemServiceDue>();
            DB.CreateTable<SystemOptions>();
            DB.CreateTable<WorksOrder>();
            DB.CreateTable<WorksOrderItem>();
            DB.CreateTable<WorksOrderAllocation>();
            DB.CreateTable<WorksOrderItemTest>();
            DB.CreateTable<ItemService>();
            DB.CreateTable<TestDefinition>();
            DB.CreateTable<TestDefinitionLine>();
            DB.CreateTable<TestResult>();
            DB.CreateTable<RecentItem>();
            DB.CreateTable<MeterReadingHistory>();
            DB.CreateTable<StockTake>();
            DB.CreateTable<StockTakeCount>();
            DB.CreateTable<AnalysisGroup>();
            DB.CreateTable<Photo>();
            DB.CreateTable<Project>();
            DB.CreateTable<ProjectGroup>();
            DB.CreateTable<ItemCheck>();
            DB.CreateTable<TimesheetParm>();
            DB.CreateTable<ContractItemGroup>();
            DB.CreateTable<Journey>();
            DB.CreateTable<JourneyStep>();
            DB.CreateTable<JourneyItem>();
            DB.CreateTable<OffhireRequest>();
            DB.CreateTable<OffhireRequestItem>();
            DB.CreateTable<CostGroup>();
            DB.CreateTable<QTimesheetsInternalJob>();
            DB.CreateTable<DriverToStockLink>();
            DB.CreateTable<PackageGroup>();
            DB.CreateTable<PackageGroupItem>();
            DB.CreateTable<Bay>();
            DB.CreateTable<BayContract>();
            DB.CreateTable<FitterBooking>();
            DB.CreateTable<FitterBookingItem>();
            DB.CreateTable<FitterBookingItemFault>();
            DB.CreateTable<ProductGroup>();
            DB.CreateTable<RefreshRecord>();

            // The route models are fully qualified because their namespace has no using directive
            // in this file.
            DB.CreateTable<CommonData.Models.RouteModels.RouteHeaderModel>();
            DB.CreateTable<CommonData.Models.RouteModels.SequenceGroupModel>();
            DB.CreateTable<CommonData.Models.RouteModels.RouteItemModel>();
            DB.CreateTable<Defects>();
            DB.CreateTable<SubGroup>();
            DB.CreateTable<LookUp>();
            DB.CreateTable<WorkshopJobType>();
            DB.CreateTable<DepotTransferSearchResult>();
            DB.CreateTable<DepotTransfer>();
            DB.CreateTable<DepotTransferItem>();
            DB.CreateTable<HumanResourceModel>();
            DB.CreateTable<JobCreationWorksOrder>();
            DB.CreateTable<SupplierRecallDTO>();
            DB.CreateTable<ElsaRaUserOptionsCorporate>();
            DB.CreateTable<MenuAccessDetails>();
            DB.CreateTable<OperatedPlantJob>();
            DB.CreateTable<TestCodes>();
            DB.CreateTable<CrossHireSearchResult>();
            DB.CreateTable<OperatedPlantMyCalendarListItems>();
            DB.CreateTable<ServiceInfo>();
            DB.CreateTable<ServiceColourPalette>();
            DB.CreateTable<StockComposition>();
            DB.CreateTable<ComposedSubGroupSearchResult>();
            DB.CreateTable<SerializedData>();
            DB.CreateTable<ContractFilter>();
            DB.CreateTable<ServiceType>();
            DB.CreateTable<DamageRegistrationStockResult>();
            DB.CreateTable<ManualJourney>();
            DB.CreateTable<DamageCodes>();
            DB.CreateTable<LocationStockItemSearchResult>();
            DB.CreateTable<NFCBarcodeItemSearchResult>();
            DB.CreateTable<WorksOrderFinalInspection>();
            DB.CreateTable<AttachedDocuments>();

        }

    }

    /// <summary>
    /// Office product schema: the shared tables plus office-only tables such as StockItemOffice and
    /// the workshop and service-period models.
    /// </summary>
    public class DataDbOffice : DataDB
    {
        protected override void UpdateTables()
        {
            base.UpdateTables();
            DB.CreateTable<StockItemOffice>();
            DB.CreateTable<StockItemActiveService>();
            DB.CreateTable<WrkTransDto>();
            DB.CreateTable<ServicePeriodDetails>();
            DB.CreateTable<WorkshopTemplate>();

        }
    }

    /// <summary>
    /// Corporate product schema: stores stock items as StockItemCorporate instead of
    /// StockItemOffice and adds Drivers. Stock item queries must use the type that matches the
    /// active subclass.
    /// </summary>
    public class DataDbCorporate : DataDB
    {
        protected override void UpdateTables()
        {
            base.UpdateTables();
            DB.CreateTable<StockItemCorporate>();
            DB.CreateTable<Drivers>();
        }


    }
}
