/*
 * Fetches the records queued on the server for the user's group and stores them on the device,
 * recording an outcome for each one. DownloadData runs one DownloadItems transaction and turns
 * each returned row into a DownloadItem. It passes each item through the downloadMethods table to
 * the handler for its record type, then saves the item with its Success flag and message. Handlers
 * share the Session and its local DBData store, and DownloadStockItem fills
 * downloadedStockItemNos, which DownloadWorkshopJobCreationDetails reads later in the same run.
 * After the loop, CheckForErrors raises an error or completion event, and GetResults reads the
 * saved items back with failures first.
 */
using elsaRa.Mobile.AppBusinessServices.CrossHire.SearchControllers;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.ServiceVisits;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.Core.Helpers;
using elsaRa.Mobile.Core.Helpers.StockItemHelpers;
using elsaRa.Mobile.Core.Helpers.TestHelpers;
using elsaRa.Mobile.Core.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant;
using elsaRa.Mobile.AppBusinessServices.OperatedPlant.MyCalendar;

namespace elsaRa.Mobile.Core.Controllers
{
    public class DownloadDataController : CoreControllerBase
    {
        private readonly ContractHelper contractHelper;
        private readonly PODHelper podHelper;
        private readonly OrderHelper orderHelper;
        private readonly AppBusinessServices.Helpers.StockItemHelpers.ItemHelper itemHelper;
        private readonly ServiceHelper serviceHelper;
        private readonly AppBusinessServices.Interfaces.IWorkshopHelper workshopHelper;
        private readonly TestHelperBase testHelper;
        private readonly CostGroupHelper costGroupHelper;
        private readonly TimesheetHelper timesheetHelper;
        private readonly ServiceVisitHelper serviceVisitHelper;
        private readonly DepotTransferAllocationSearchHelperBase depotTransferHelper;
        private readonly DefectsHelper defectsHelper;
        private readonly CrossHireDownloadMVVMSearchController crossHireHelper;
        private readonly OperatedPlantHelper operatedPlantHelper;
        private readonly MyCalendarOfflineDataHelper operatedPlantCalendarHelper;
        private readonly ServiceInfoHelper serviceInfoHelper;
        private readonly ServiceDueHelper serviceDueHelper;
        private readonly ServiceTypeSearchHelper serviceTypeHelper;
        private readonly DamageCodeSearchHelper damageCodeHelper;
        private readonly CustomerSearchHelper customerSearchHelper;
        /// <summary>
        /// Read once from the mobile system options in the constructor; when true, each downloaded
        /// stock item also pulls its service and repair history.
        /// </summary>
        private readonly bool downloadItemServiceHistory;

        /// <summary>
        /// Collects the item numbers returned by DownloadStockItem;
        /// DownloadWorkshopJobCreationDetails fetches service type details for each, so only stock
        /// items handled before that row contribute.
        /// </summary>
        private List<string> downloadedStockItemNos = new List<string>();
        /// <summary>
        /// Maps each record type from a server row to its handler; a type with no entry makes the
        /// lookup in DownloadData throw, which that loop catches and records as a failed item with
        /// the exception text.
        /// </summary>
        private readonly Dictionary<DownloadItemTypeEnum, Action<DownloadItem>> downloadMethods;

        public DownloadDataController(Session session) : base(session)
        {
            this.contractHelper = new ContractHelper(this.Session);
            this.podHelper = new PODHelper(session);
            this.orderHelper = new OrderHelper(session);
            // The item, workshop and test helpers come from product-specific factories;
            // DownloadWorkshopJobCreationDetails later casts itemHelper to ItemHelperOffice.
            this.itemHelper = AppBusinessServices.Helpers.StockItemHelpers.ItemHelper.GetProductSpecificInstance(session);
            this.workshopHelper = WorkshopLoadHelper.GetProductSpecificInstance(session);
            this.serviceHelper = new ServiceHelper(session);
            this.testHelper = TestHelperBase.GetProductSpecificInstance(session);
            this.costGroupHelper = new CostGroupHelper(session);
            this.timesheetHelper = new TimesheetHelper(session);
            this.serviceVisitHelper = new ServiceVisitHelper(session);
            this.depotTransferHelper = new DepotTransferAllocationSearchHelperBase(session);
            this.defectsHelper = new DefectsHelper(session);
            this.crossHireHelper = new CrossHireDownloadMVVMSearchController(session);
            this.operatedPlantHelper = new OperatedPlantHelper(session);
            this.operatedPlantCalendarHelper = new MyCalendarOfflineDataHelper(session);
            this.serviceInfoHelper = new ServiceInfoHelper(session);
            this.serviceDueHelper = new ServiceDueHelper(session);
            this.serviceTypeHelper = new ServiceTypeSearchHelper(session);
            this.damageCodeHelper = new DamageCodeSearchHelper(session);
            this.customerSearchHelper = new CustomerSearchHelper(session);
            this.downloadItemServiceHistory = this.Session.MobileSystemOptions.SyncStockServiceRepairHistory;

            // DepotTransfer and DepotTransferCorp map to separate handlers that both call
            // DownloadDepotTransfers on the same helper.
            this.downloadMethods = new Dictionary<DownloadItemTypeEnum, Action<DownloadItem>>()
            {
                { DownloadItemTypeEnum.Contract, this.DownloadContract },
                { DownloadItemTypeEnum.POD, this.DownloadPOD },
                { DownloadItemTypeEnum.Order, this.DownloadOrder },
                { DownloadItemTypeEnum.StockItem, this.DownloadStockItem },
                { DownloadItemTypeEnum.Job, this.DownloadJob },
                { DownloadItemTypeEnum.Test, this.DownloadTest },
                { DownloadItemTypeEnum.CostGroup, this.DownloadCostGroup },
                { DownloadItemTypeEnum.TSParm, this.DownloadTSParm },
                { DownloadItemTypeEnum.ServiceVisit, this.DownloadServiceVisits },
                { DownloadItemTypeEnum.LookUp, this.DownloadLookUps },
                { DownloadItemTypeEnum.DepotTransfer, this.DownloadDepotTransfer },
                { DownloadItemTypeEnum.JobCreationDetails, this.DownloadWorkshopJobCreationDetails },
                { DownloadItemTypeEnum.Defects, this.DownloadDefects },
                { DownloadItemTypeEnum.OperatedPlant, this.DownloadOperatedPlant },
                { DownloadItemTypeEnum.TestCodes, this.DownloadTestCodes },
                { DownloadItemTypeEnum.CrossHire, this.DownloadCrossHires },
                { DownloadItemTypeEnum.OperatedPlantCalendar, this.DownloadOperatedPlantMyCalendar },
                { DownloadItemTypeEnum.ServiceInfo, this.DownloadServiceInfo },
                { DownloadItemTypeEnum.CorporateCreateWorkshopJob, this.DownloadCorporateCreateWorkshopJob },
                { DownloadItemTypeEnum.DamageCodes, this.DownloadDamageCodes },
                { DownloadItemTypeEnum.CustomerAccounts, this.DownloadCustomerAccounts },
                { DownloadItemTypeEnum.DepotTransferCorp, this.DownloadDepotTransferCorp }
            };        
        }

        /// <summary>
        /// Raised by CheckForErrors when any stored DownloadItem has Success false.
        /// </summary>
        public event EventHandler ShowDownloadErrorsNotification;

        /// <summary>
        /// Raised by CheckForErrors only when no stored item failed and at least one row was
        /// processed in this run.
        /// </summary>
        public event EventHandler ShowDownloadCompleteNotification;

        /// <summary>
        /// Number of rows processed by the last DownloadData call, counting failed and
        /// connection-lost items; reset to zero at the start of each run.
        /// </summary>
        public int DownloadCount { get; private set; }

        /// <summary>
        /// Progress callback: max is the row count and progress the zero-based row index, so with 5
        /// rows the last call reports 4 of 5, made before that row's handler runs.
        /// </summary>
        public delegate void UpdateProgress(string message, int max, int progress);      

        public void DownloadData(UpdateProgress updateProgress, Func<bool> stopRequested)
        {
            Session.DBData.Flush(new List<DownloadItem>());

            this.DownloadCount = 0;

            //check for items
            var transaction = new CommonData.TransactionClasses.LegacyTransactionClasses.Transaction(TransactionType.DownloadItems);
            // The server selects the queued records by the licensed group name.
            transaction.Parameters.Add(ParameterType.Group, this.Session.Userlicence.GroupName);

            var result = this.Session.ExecuteTransaction(transaction);

            // If the transaction fails, no rows are processed and DownloadCount stays 0, so
            // CheckForErrors can raise at most the error event.
            if (result.Success)
            {
                var count = result.Data.Tables[0].Rows.Count;
                for (int i = 0; i < count; i++)
                {
                    var row = result.Data.Tables[0].Rows[i];
                    var item = new DownloadItem();

                    // Each row is handled on its own: a parse failure, a missing dispatch entry or
                    // a handler exception marks only this item failed, with the exception text as
                    // its message, and the loop goes on.
                    try
                    {
                        // RecordType and DocType come as integer text; non-numeric text makes
                        // int.Parse throw into the catch below.
                        item.ItemType = (DownloadItemTypeEnum)int.Parse(row["RecordType"].ToString());
                        item.Number = row["Number"].ToString();
                        item.DepotType = row["Depot"].ToString();
                        item.DocumentType = (DownloadItem.DocumentTypeEnum)int.Parse(row["DocType"].ToString());
                        var message = String.Format(Strings.DownloadingEntityNumber, item.TypeName, item.Number);
                        updateProgress(message, count, i);

                        // Online state is checked for each row, so after a lost connection the
                        // remaining rows are not dispatched; they are still saved, with the
                        // ConnectionLost message and no Success set here.
                        if (this.Session.Online)
                        {
                            // Handlers report through item.Success; a handler that neither throws
                            // nor sets it leaves the flag at its initial value.
                            this.downloadMethods[item.ItemType](item);                         
                        }
                        else
                        {
                            item.Message = Strings.ConnectionLost;
                        }
                    }
                    catch (Exception e)
                    {
                        item.Success = false;
                        item.Message = e.Message;
                    }

                    // Every row is counted and saved, whatever its outcome, before the stop check.
                    this.DownloadCount++;
                    Session.DBData.Save(item);                    
                                        
                    // Checked after the row is saved, so the current item is always recorded;
                    // returning here skips CheckForErrors, so a stopped run raises neither
                    // notification event.
                    if (stopRequested.Invoke())
                    {
                        return;
                    }
                }
            }

            // Reached after all rows are processed, or straight away when the transaction failed.
            this.CheckForErrors();
        }

        public List<DownloadItem> GetResults()
        {
            // Ordering by the bool Success puts failures (false) before successes (true). Ties go
            // by record type, document type, then number as text, so failed Contract items
            // numbered 10 and 9 list as 10 then 9.
            return this.Session.DBData.LoadAll<DownloadItem>()
                .OrderBy(x => x.Success)
                .ThenBy(x => x.ItemType)
                .ThenBy(x => x.DocumentType)
                .ThenBy(x => x.Number)
                .ToList();
        }

        private void DownloadStockItem(DownloadItem item)
        {
            // Looks up an active, unique item that is not on hire at the session depot, with the
            // remaining filters empty or false; a null result leaves the item unmarked and skips
            // the follow-up downloads.
            var result = this.itemHelper.GetItem(
                item.Number,
                Session.Depot,
                StockItemEnums.SearchActive.Active,
                StockItemEnums.SearchUnique.Unique,
                string.Empty,
                StockItemEnums.SearchType.NotOnHire,
                string.Empty,
                StockItemIdentifierEnum.None,
                string.Empty,
                false,
                false,
                false,
                false);

            if (result != null)
            {
                item.Success = true;
                // Stores the number the server returned, for use by
                // DownloadWorkshopJobCreationDetails later in the run.
                this.downloadedStockItemNos.Add(result.ItemNo);

                if (item.Success)
                {
                    if (this.downloadItemServiceHistory)
                    {
                        // The follow-up downloads use item.Number from the queue row, not
                        // result.ItemNo.
                        this.serviceHelper.GetItemServiceRecord(item.Number, Session.Depot, string.Empty, true, false);
                    }

                    // Services due are fetched only on an office session with the
                    // ValidateServiceDueAllocations option set.
                    if (Session.IsOffice && Session.MobileSystemOptions.ValidateServiceDueAllocations)
                    {
                        this.serviceDueHelper.GetItemServicesDue(item.Number, string.Empty);
                    }

                    if (!string.IsNullOrWhiteSpace(result.GrpCode))
                    {
                        // Checks the local SubGroup table so a group code is fetched only while it
                        // is not yet stored; an exception from DownloadSubGroup reaches the
                        // DownloadData catch and fails this stock item even though it was marked
                        // successful.
                        var subGroup = Session.DBData.GetTable<SubGroup>().Any(a => a.Code == result.GrpCode);

                        if (!subGroup)
                        {
                            // Download subgroup
                            this.DownloadSubGroup(result.GrpCode);
                        }
                    }
                }
            }
        }

        private void DownloadOrder(DownloadItem item)
        {
            // Only the Corporate product fetches the order; other products mark the item
            // successful without a server call.
            if (this.Session.AppSettings.ProductType == ElsaRaProductVersionEnum.Corporate)
            {
                var result = orderHelper.GetOrder(item.Number);

                if (result != null)
                {
                    item.Success = true;
                }
            }
            else
            {
                item.Success = true;
            }
        }

        private void DownloadContract(DownloadItem item)
        {
            var result = contractHelper.GetContract(item.Number);

            if (result != null)
            {
                item.Success = true;
            }
        }

        private void DownloadPOD(DownloadItem item)
        {
            // Document types other than Collection and Exchange are passed as None.
            var type = AppBusinessServices.Models.ProofOfDel.ProofOfDelType.None;

            switch (item.DocumentType)
            {
                case DownloadItem.DocumentTypeEnum.Collection:
                    type = AppBusinessServices.Models.ProofOfDel.ProofOfDelType.Collection;
                    break;
                case DownloadItem.DocumentTypeEnum.Exchange:
                    type = AppBusinessServices.Models.ProofOfDel.ProofOfDelType.Exchange;
                    break;
            }

            // The number must parse as a long; otherwise long.Parse throws and DownloadData
            // records the failure with its message.
            var result = podHelper.GetProofOfDel(long.Parse(item.Number), type, false, false);

            if (result != null)
            {
                item.Success = true;
            }
        }

        private void DownloadJob(DownloadItem item)
        {
            var result = workshopHelper.GetJob(item.Number, false, false);

            if (result != null)
            {
                item.Success = true;
            }
        }

        // Here the test is downloaded
        private void DownloadTest(DownloadItem item)
        {
            // The test definition is keyed by item.Number; a null result leaves the item unmarked.
            var result = testHelper.GetTestDefinition(item.Number, false, false, false);

            if (result != null)
            {
                item.Success = true;
            }
        }

        private void DownloadCostGroup(DownloadItem item)
        {
            var result = costGroupHelper.GetCostGroup(item.Number);

            if (result != null)
            {
                item.Success = true;
            }
        }

        private void DownloadTSParm(DownloadItem item)
        {
            // Timesheet parameters are keyed by an integer, so a non-numeric item.Number throws
            // and fails the item in DownloadData.
            var result = timesheetHelper.GetTimesheetParms(int.Parse(item.Number));

            if (result != null)
            {
                item.Success = true;
            }
        }

        private void DownloadServiceVisits(DownloadItem item)
        {
            try
            {
                // Handlers of this form mark success as soon as the helper call returns, and turn
                // any exception into a failed item with no message text.
                serviceVisitHelper.DownloadRouteDetails();
                item.Success = true;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadLookUps(DownloadItem item)
        {
            try
            {
                // Lookups arrive as a JSON string in DataString; a failed transaction leaves
                // item.Success untouched, and bad or null JSON throws into the catch below.
                var result = this.Session.ExecuteTransaction<string>(TransactionType.GetLookups, string.Empty);

                if (result.Success)
                {
                    // Convert and save lookups
                    var lookups = JsonConvert.DeserializeObject<List<LookUpDTO>>(result.DataString).Select(a => new AppBusinessServices.Models.LookUp() { ACCT = a.Acct, NAME = a.Name });
                    this.Session.DBData.Flush(lookups);
                    item.Success = true;
                }
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadDefects(DownloadItem item)
        {
            try
            {
                this.defectsHelper.GetAllDefects();
                item.Success = true;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadTestCodes(DownloadItem item)
        {
            try
            {
                AppBusinessServices.Helpers.TestCodeHelper.GetTestCodes(Session);
                item.Success = true;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadCrossHires(DownloadItem item)
        {
            try
            {
                this.crossHireHelper.DownloadCrossHires();
                item.Success = true;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadServiceInfo(DownloadItem item)
        {
            try
            {
                this.serviceInfoHelper.DownloadAllServiceInformation();
                item.Success = true;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }
        
        /// <summary>
        /// Each sub-download writes item.Success, and the final value combines the lookup, test
        /// code and job manager results. An exception from DownloadTest or DownloadServiceTypes
        /// also leaves the item failed. DownloadTest uses item.Number
        /// as the test definition key.
        /// </summary>
        private void DownloadCorporateCreateWorkshopJob(DownloadItem item)
        {
            try
            {
                // These calls share one item, so each step's result is kept before the next runs.
                item.Success = false;
                DownloadLookUps(item);
                var stepsSucceeded = item.Success;
                DownloadTestCodes(item);
                stepsSucceeded = stepsSucceeded && item.Success;
                // DownloadTest's result is not folded into stepsSucceeded; item.Success is reset
                // next so that DownloadJobManagers' own result can be read.
                DownloadTest(item);
                item.Success = false;
                DownloadJobManagers(item);
                stepsSucceeded = stepsSucceeded && item.Success;
                // Nothing returned here is checked; only an exception from DownloadServiceTypes
                // affects the outcome.
                serviceTypeHelper.DownloadServiceTypes();
                // For example, lookups true, test codes false and job managers true gives true &&
                // false && true, so the item is saved as failed.
                item.Success = stepsSucceeded;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadJobManagers(DownloadItem item)
        {
            try
            {
                var result = this.Session.ExecuteTransaction<string>(TransactionType.GetJobManagers, string.Empty);

                if (result.Success)
                {
                    // Job managers come back as JSON and are stored as Drivers records, with code,
                    // name and user name copied over.
                    var jobManagers = JsonConvert.DeserializeObject<List<JobManagerSearchResult>>(result.DataString)
                        .Select(a => new AppBusinessServices.Models.Drivers()
                        {
                            Code = a.Code,
                            Name = a.Name,
                            UserName = a.UserName
                        });

                    Session.DBData.Flush(jobManagers);
                    item.Success = true;
                }
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadWorkshopJobCreationDetails(DownloadItem item)
        {
            // Corporate sessions return at once, leaving item.Success as it was before dispatch.
            if (this.Session.IsCorporate)
            {
                return;
            }

            try
            {
                var searchParameters = new WorkshopJobTypeSearchParameters
                {
                    ExcludeBOM = false
                };

                var jobTypesResult = this.Session.ExecuteTransaction<WorkshopJobTypeSearchParameters>(TransactionType.WorkshopJobTypeSearch, searchParameters);

                // A failed job type search does not fail the item: success is set below
                // regardless, and only an exception marks failure.
                if (jobTypesResult.Success)
                {
                    var jobtypes = JsonConvert.DeserializeObject<List<WorkshopJobTypeSearchResult>>(jobTypesResult.DataString)
                        .Select(a => new AppBusinessServices.Models.WorkshopJobType()
                        {
                            Type = a.Type,
                            Name = a.Name
                        });

                    Session.DBData.Flush(jobtypes);
                }

                item.Success = true;

                var typeDetails = new List<StockItemActiveService>();
                
                // Uses stock item numbers collected earlier in this run. If the product-specific
                // itemHelper is not an ItemHelperOffice, the cast throws an InvalidCastException
                // and the catch marks the item failed after it was set successful.
                foreach (var i in this.downloadedStockItemNos)
                {
                    typeDetails.AddRange(((AppBusinessServices.Helpers.StockItemHelpers.ItemHelperOffice)this.itemHelper).GetServiceTypeDetails(i));
                }

                // Service type details for all collected items are flushed together, even when the
                // list is empty.
                Session.DBData.Flush(typeDetails);

                var parameters = new TextSearchParameter { SearchText = string.Empty };

                var searchResult = this.Session.ExecuteTransaction<TextSearchParameter>(TransactionType.WorkshopJobTemplates, parameters);

                if (searchResult.Success)
                {
                    var data = JsonConvert.DeserializeObject<List<WorkshopJobTemplateSearchResult>>(searchResult.DataString);

                    // Templates are stored as one serialized record under the
                    // WorkshopJobTemplateSearchResult key, and only when the search returned at
                    // least one template.
                    if (data.Any())
                    {
                        var serializedResult = SerializedData.GetAData("WorkshopJobTemplateSearchResult", data);
                        Session.DBData.FlushSingle(serializedResult);
                    }
                }
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadDepotTransfer(DownloadItem item)
        {
            try
            {
                this.depotTransferHelper.DownloadDepotTransfers();
                item.Success = true;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadSubGroup(string code)
        {
            DownloadSubGroupResult linkGroupResult;
            // When TryGetJSonResults returns false nothing is stored, so a later stock item with
            // the same group code triggers another attempt.
            if (this.Session.TryGetJSonResults(TransactionType.GetSubGroup, code, out linkGroupResult))
            {
                var subGroup = new SubGroup()
                {
                    Code = linkGroupResult.Code,
                    MobileImages = linkGroupResult.Mobileimages,
                    CustomerEquipment = linkGroupResult.CustomerEquipment
                };

                // Any stored row with the requested code is deleted before the new one is saved,
                // so the code is replaced rather than duplicated; SingleOrDefault throws if two
                // stored rows share the code.
                var existingSubGroup = this.Session.DBData.GetTable<SubGroup>().SingleOrDefault(a => a.Code == code);

                if (existingSubGroup != null)
                {
                    Session.DBData.Delete(existingSubGroup);
                }

                Session.DBData.Save(subGroup);
            }
        }

        private void DownloadOperatedPlant(DownloadItem item)
        {
            try
            {
                this.operatedPlantHelper.DownloadOfflineData();
                item.Success = true;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadOperatedPlantMyCalendar(DownloadItem item)
        {
            try
            {
                this.operatedPlantCalendarHelper.DownloadOfflineData();
                item.Success = true;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadCustomerAccounts(DownloadItem item)
        {
            try
            {
                this.customerSearchHelper.DownloadCustomers();
                item.Success = true;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadDamageCodes(DownloadItem item)
        {
            try
            {
                this.damageCodeHelper.DownloadDamageCodes();
                item.Success = true;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        private void DownloadDepotTransferCorp(DownloadItem item)
        {
            try
            {
                // Makes the same helper call as DownloadDepotTransfer; the two record types differ
                // only in their dispatch key.
                this.depotTransferHelper.DownloadDepotTransfers();
                item.Success = true;
            }
            catch (Exception)
            {
                item.Success = false;
            }
        }

        /// <summary>
        /// Reads every stored DownloadItem, so one failed row is enough to raise the error event,
        /// even if all the others succeeded.
        /// </summary>
        private void CheckForErrors()
        {
            // check for errors
            if (Session.DBData.GetTable<DownloadItem>().Any(x => !x.Success))
            {
                // Events are raised only when a subscriber is attached.
                if (this.ShowDownloadErrorsNotification != null)
                {
                    this.ShowDownloadErrorsNotification(this, new EventArgs());
                }
            }
            else if (this.DownloadCount > 0)
            {
                // no errors                   
                if (this.ShowDownloadCompleteNotification != null)
                {
                    // Reached only when no stored item failed and DownloadCount is positive; a run
                    // with zero rows raises neither event.
                    this.ShowDownloadCompleteNotification(this, new EventArgs());
                }
            }
        }
    }
}
