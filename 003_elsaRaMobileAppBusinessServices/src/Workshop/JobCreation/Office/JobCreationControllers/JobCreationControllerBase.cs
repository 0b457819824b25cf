/*
 * Drives an office screen that builds a new workshop job for one stock item and hands the finished
 * job, as JSON, to a completion callback. Initialise must run first: it loads job types, service
 * periods and templates, from server transactions when the session is online or from the local
 * SQLite tables when it is not. Search methods fill the bound properties when exactly one match is
 * found; otherwise they pass the search text or a JSON list to one of the injected string
 * callbacks, and a later result call fills the fields. The HandleTemplateUpdate and
 * HandleJobTypeUpdate overrides react to selection changes by resetting and refilling related
 * fields. Start reads all the bound values to assemble the job.
 */
using GalaSoft.MvvmLight;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.JobCreationControllers;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using static elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.CreatedJobWizardController;
using static elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.ContractSelectionController;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office.JobCreationControllers
{
    /// <summary>
    /// Base for the office job-creation controllers; subclasses supply the visibility manager and
    /// may extend the payload built by Start.
    /// </summary>
    public abstract class JobCreationControllerBase : JobCreationControllerBindingProperties
    {
        /// <summary>
        /// Source of online state, local database, transactions, options, depot and user licence
        /// for every step below.
        /// </summary>
        private readonly IAppServices session;
        private readonly ILocationAddressService addressService;
        private readonly TestSearchHelper testSearchHelper;
        private readonly CustomerSearchHelper customerSearchHelper;
        /// <summary>
        /// The five callbacks below hand a string to whatever opens next: raw search text for
        /// account, test and template searches, and JSON for contract lists and the finished job.
        /// </summary>
        private readonly Action<string> accountSearchTrigger;
        private readonly Action<string> contractSelectionTrigger;
        private readonly Action<string> jobCompletionTrigger;
        private readonly Action<string> testSelectionTrigger;
        private readonly Action<string> templateSelectionTrigger;
        /// <summary>
        /// Raised by HandleJobTypeUpdate when job type 1 is chosen and no service periods were
        /// loaded.
        /// </summary>
        public event EventHandler<EventArgs> NoServicePeriodsFound;
        /// <summary>
        /// Called once by Initialise; contract lookups test the result for
        /// OwnStockVisibilityManager.
        /// </summary>
        protected abstract VisibilityManagerBase GetVisibilityManager();

        /// <summary>
        /// Holds the last multi-contract list as JSON so ContractSearch can reopen the same choice;
        /// stays empty until a lookup finds more than one contract.
        /// </summary>
        private string contractSelectionList = string.Empty;
        public string ContItemRecId { get; set; }
        public string CustomerDefaultEmail { get; set; }
        public string ServiceDefaultEmail { get; set; }

        protected JobCreationControllerBase(IAppServices session, ILocationAddressService addressService, Action<string> accountSearchTrigger, Action<string> contractSelectionTrigger, Action<string> jobCompletionTrigger, Action<string> testSelectionTrigger, Action<string> templateSelectionTrigger)
        {
            // Session is checked first because both search helpers on the next lines are built
            // from it.
            this.session = session ?? throw new ArgumentNullException("session");
            testSearchHelper = new TestSearchHelper(session);
            customerSearchHelper = new CustomerSearchHelper(session);
            this.addressService = addressService ?? throw new ArgumentNullException("addressService");
            this.contractSelectionTrigger = contractSelectionTrigger ?? throw new ArgumentNullException("contractSelectionTrigger");
            this.accountSearchTrigger = accountSearchTrigger ?? throw new ArgumentNullException("accountSearchTrigger");
            this.jobCompletionTrigger = jobCompletionTrigger ?? throw new ArgumentNullException("jobCompletionTrigger");
            this.testSelectionTrigger = testSelectionTrigger ?? throw new ArgumentNullException("testSelectionTrigger");
            this.templateSelectionTrigger = templateSelectionTrigger ?? throw new ArgumentNullException("templateSelectionTrigger");
        }

        /// <summary>
        /// Must run before any other member, since the selection handlers and Start rely on
        /// JobTypes, ServicePeriods and the visibility manager set here.
        /// </summary>
        public void Initialise()
        {
            visibilityManager = GetVisibilityManager();

            //GetJobTypes
            JobTypes = session.Online ? GetJobTypeHelper.GetJobTypesOnLine(session) : session.DBData.GetTable<WorkshopJobType>().Where(a => a.Type != 4).ToList();

            // Accessories cannot take job type 3, the type HandleJobTypeUpdate routes to a
            // breakdown contract lookup, so it is removed here.
            if(stockItem.Type == StockItemEnums.ItemType.Accessory)
            {
                WorkshopJobType workshopJobTypeToBeRemoved = JobTypes.SingleOrDefault(a => a.Type == 3);
                JobTypes.Remove(workshopJobTypeToBeRemoved);
            }    

            // Unique items (Unique == 1) stay at quantity 1 with editing disabled; any other value
            // lets the user change it.
            QuantityEnabled = stockItem.Unique == 1 ? false : true;
            Quantity = 1;

            ServicePeriods = session.Online ? GetServicePeriodsOnline() : GetServicePeriodsOffline();

            // With manual template search on, the list starts empty and is filled only by
            // TemplateSearch.
            Templates = session.MobileSystemOptions.ManualWsjTemplateSearch ? new List<WorkshopTemplate>() :  session.Online ? GetWorkshopTemplateOnline() : GetWorkshopTemplatesOffLine();

            // An accessory takes its account from the item itself, and the later handlers skip
            // clearing or replacing it for accessories.
            if(stockItem.Type == StockItemEnums.ItemType.Accessory)
            {
                AccountNumber = stockItem.CustomerCode;
                AccountName = stockItem.CustomerName;
                ContractNumber = string.Empty;
            }
        }

        /// <summary>
        /// Exactly one match selects it outright; zero or several open the template picker with the
        /// typed text.
        /// </summary>
        public void TemplateSearch()
        {
            Templates = session.Online ? GetWorkshopTemplateOnline(TemplateSearchText) : GetWorkshopTemplatesOffLine(TemplateSearchText);

            if (Templates.Count == 1)
            {
                WorkshopTemplate singleTemplate = Templates.Single();
                SelectedTemplate = singleTemplate;
                TemplateSearchText = singleTemplate.TemplateCode;
                TemplateCode = singleTemplate.TemplateCode;
            }
            else
            {
                // The text is copied into a local before the callback, so the callback receives it
                // as typed.
                string templateSearch = TemplateSearchText;
                templateSelectionTrigger(templateSearch);
            }
        }

        /// <summary>
        /// Exactly one match fills the test fields; otherwise the typed code is saved, the fields
        /// are cleared and the code goes to the test picker.
        /// </summary>
        public void TestSearch()
        {
            List<TestCodeSearchResult> response = testSearchHelper.Search(TestCode);

            if (response.Count == 1)
            {
                UpdateTestCode(response[0]);
                IsTestCodeValid = true;
            }
            else
            {
                // Captured before TestCode is cleared so the picker still receives the typed value
                // rather than an empty string.
                string testSearch = TestCode;
                TestCode = string.Empty;
                TestName = string.Empty;
                testSelectionTrigger(testSearch);
            }
        }

        /// <summary>
        /// Used by TestSearch and by the test picker's result; the result's Inspection value is
        /// converted to a bool for InspectionTest.
        /// </summary>
        public void UpdateTestCode(TestCodeSearchResult test)
        {
            TestCode = test.Code;
            TestName = test.Title;
            InspectionTest = Convert.ToBoolean(test.Inspection);
            IsTestCodeValid = true;
        }

        /// <summary>
        /// Same single-match rule as TestSearch: one result fills the account, otherwise the typed
        /// number is passed to the account picker and the fields are cleared.
        /// </summary>
        public void AccountSearch()
        {
            var accountSearchResult = customerSearchHelper.Search(AccountNumber);

            if (accountSearchResult.Count == 1)
            {
                UpdateAccountDetails(accountSearchResult[0].Code, accountSearchResult[0].Name, accountSearchResult[0].CustomerDefaultEmail, accountSearchResult[0].ServiceDefaultEmail);
                IsAccountValid = true;
            }
            else
            {
                var accountSearch = AccountNumber;
                AccountNumber = string.Empty;
                AccountName = string.Empty;
                accountSearchTrigger(accountSearch);
            }
        }

        public void UpdateAccountDetails(string code, string name, string customerDefaultEmail, string serviceDefaultEmail)
        {
            AccountNumber = code;
            AccountName = name;
            ServiceDefaultEmail = serviceDefaultEmail;
            CustomerDefaultEmail = customerDefaultEmail;

            IsAccountValid = true;
        }

        /// <summary>
        /// Reopens the contract picker with the list stored by the last breakdown lookup, or an
        /// empty string if none found several contracts.
        /// </summary>
        public void ContractSearch()
        {
            contractSelectionTrigger(contractSelectionList);
        }

        /// <summary>
        /// Receives one contract chosen in the picker as JSON and copies its account, delivery and
        /// email details, marking both account and contract valid.
        /// </summary>
        public void HandleContractSearchResult(string contractData)
        {
            var contractDetails = JsonConvert.DeserializeObject<ContractListItem>(contractData);

            ContractNumber = contractDetails.ContNo;
            ContItemRecId = contractDetails.ContItemRecId;
            AccountNumber = contractDetails.Acct;
            IsAccountValid = true;
            AccountName = contractDetails.AccountName;
            DelName = contractDetails.DelName;
            DelAddress1 = contractDetails.DelAddress1;
            DelAddress2 = contractDetails.DelAddress2;
            DelAddress3 = contractDetails.DelAddress3;
            DelAddress4 = contractDetails.DelAddress4;
            PostCode = contractDetails.DelPostcode;
            CustomerDefaultEmail = contractDetails.CustomerDefaultEmail;
            ServiceDefaultEmail = contractDetails.ServiceDefaultEmail;
            IsContractValid = true;
        }

        public void SetAddressFromDeviceLocation()
        {
            // Delivery fields change only when the location resolves to an address; on failure
            // they keep their previous values.
            if (addressService.TryGetLocationAsAddress(session.Location, out Address location))
            {
                DelName = location.AddressName;
                DelAddress1 = location.Address1;
                DelAddress2 = location.Address2;
                DelAddress3 = location.Address3;
                DelAddress4 = location.Address4;
                PostCode = location.PostCode;
            }
        }
 
        public void IncrementQuantity()
        {
            Quantity++;
        }

        /// <summary>
        /// Lowers the quantity only while it is at least 1, so 1 becomes 0 and 0 stays 0.
        /// </summary>
        public void DecrementQuantity()
        {
            if (Quantity >= 1)
            {
                Quantity--;
            }
        }

        /// <summary>
        /// Builds one works-order item and its job from the bound properties, serialises the
        /// payload from BuildInputDetails and passes it to the completion callback; it depends on
        /// SelectedJobType being set.
        /// </summary>
        public void Start()
        {
            // One placeholder record id links the job and its item: it is the job's InspRECID and
            // the item's JobRecID.
            string jobRecId = Support.GetDummyRecId(session.AppSettings.ProductType);

            var stockItemDetails = new WorksOrderItem
            {
                ItemNo = stockItem.ItemNo,
                SerialNo = stockItem.SerialNo,
                Description = stockItem.Description,
                Description2 = stockItem.Description2,
                Description3 = stockItem.Description3,
                Memo = stockItem.ExternalMemo,
                InspRECID = stockItem.RecId,
                MeterReading = (double)stockItem.Meter,
                MobileImages = stockItem.MobileImages,
                Type = WorksOrderItem.GetTypeForJobTypeOffice((int)SelectedJobType.Type),
                ServiceType = string.Empty,
                JobRecID = jobRecId,
                Qty = Quantity
            };

            // A test line is added only when a test code is present, marked outstanding and tied
            // to the stock item's record id.
            if (!string.IsNullOrWhiteSpace(TestCode)) stockItemDetails.Tests.Add(new WorksOrderItemTest { InspParItem = stockItem.RecId, InspRecID = string.Empty, Status = WorksOrderItemTest.TestStatus.Outstanding, TestCode = TestCode, JobNo = string.Empty, Inspection = InspectionTest });

            if (SelectedTemplate != null)
            {
                if (SelectedTemplate.TemplateParts.Any())
                {
                    // Each template part becomes an outstanding, unissued allocation flagged as
                    // coming from the template; a missing part type becomes type 1, and Qty and
                    // ToFollows are converted to doubles.
                    stockItemDetails.Allocations = SelectedTemplate.TemplateParts
                        .Select(a => new WorksOrderAllocation
                        {
                            ItemNo = a.ItemEmpNo,
                            Type = (WorksOrderAllocation.TypeEnum)(a.Type ?? 1),
                            Depot = a.Depot,
                            Description = a.SDesc,
                            InspRECID = a.RecId,
                            Qty = a.Qty.ConvertToDouble(),
                            Status = WorksOrderAllocation.StatusEnum.Outstanding,
                            IsRechargeable = a.Recharge,
                            Issued = false,
                            ToFollow = a.ToFollows.ConvertToDouble(),
                            FromTemplate = true
                        })
                        .ToList();
                }
            }

            HumanResource humanResource = session.Userlicence.HumanResourceDetails;
            // The manager code and name come from these details, so a null record or blank code or
            // name stops job creation with an exception before any payload is sent.
            if (humanResource == null || string.IsNullOrWhiteSpace(humanResource.Code) || string.IsNullOrWhiteSpace(humanResource.Name))
            {
                throw new Exception("Invalid Human resource details");
            }

            // Text fields fall back to empty strings when unset; PeriodType falls back to 0 when
            // no service period is selected.
            var job = new JobCreationWorksOrder
            {
                InspRECID = jobRecId,
                JobNo = string.Empty,
                Status = WorksOrder.StatusEnum.InProgress,
                OfficeType = SelectedJobType.Type,
                TypeName = SelectedJobType.Name,
                PeriodType = SelectedServicePeriod?.PeriodType ?? 0,
                Acct = AccountNumber ?? string.Empty,
                AcctName = AccountName ?? string.Empty,
                ShortDesc = JobDescription ?? string.Empty,
                FullDesc = JobDescription ?? string.Empty,
                Memo = string.Empty,
                DelName = DelName ?? string.Empty,
                DelAddr1 = DelAddress1 ?? string.Empty,
                DelAddr2 = DelAddress2 ?? string.Empty,
                DelAddr3 = DelAddress3 ?? string.Empty,
                DelAddr4 = DelAddress4 ?? string.Empty,
                DelAddress = AddressBuilder.BuildOfficeAddress(DelAddress1, DelAddress2, DelAddress3, DelAddress4, PostCode),
                DelEmail = DeliveryEmail ?? string.Empty,
                ContactName = DeliveryContact ?? string.Empty,
                ContactTelephone = DeliveryPhone ?? string.Empty,
                Depot = session.Depot,
                Manager = session.Userlicence.HumanResourceDetails.Code,
                ManagerName = session.Userlicence.HumanResourceDetails.Name,
                JobDate = DateTime.Now,
                LinkContractNumber = ContractNumber ?? string.Empty,
                ContItemRecId = ContItemRecId,
                CustomerDefaultMobileEmail = CustomerDefaultEmail,
                ServiceDefaultMobileEmail = ServiceDefaultEmail,
                TheirRef = TheirRef,
                FromTemplate = SelectedTemplate != null && SelectedTemplate.Default,
                Items = new List<WorksOrderItem> { stockItemDetails }
            };

            string job_jsonInput = JsonConvert.SerializeObject(BuildInputDetails(job));
            jobCompletionTrigger(job_jsonInput);
        }

        /// <summary>
        /// Subclasses override this to add stock item creation details; the base sends only the
        /// job.
        /// </summary>
        protected virtual InputDetails BuildInputDetails(JobCreationWorksOrder job)
        {
            return new InputDetails { StockItemCreationDetails = null, Job = job };
        }

        /// <summary>
        /// Blank search text runs the SearchAssetForJobs transaction, any other text runs
        /// SearchAssetTemplate; a failed transaction throws.
        /// </summary>
        private List<WorkshopTemplate> GetWorkshopTemplateOnline(string searchText = "")
        {
            var templates = new List<WorkshopTemplate>();

            var searchAssetForJobsParameter = new TextSearchParameter { SearchText =  searchText};
            var getJobTemplatesResult = new JSONResult();

            if (string.IsNullOrWhiteSpace(searchText))
            {
                getJobTemplatesResult = session.ExecuteTransaction(TransactionType.SearchAssetForJobs, searchAssetForJobsParameter);
            }
            else
            {
                getJobTemplatesResult = session.ExecuteTransaction(TransactionType.SearchAssetTemplate, searchAssetForJobsParameter);
            }
            
            if (!getJobTemplatesResult.Success)
            {
                throw new Exception("Failed to get job templates");
            }

            var workshopTemplates = JsonConvert.DeserializeObject<List<WorkshopJobTemplateSearchResult>>(getJobTemplatesResult.DataString);
            // An empty result returns an empty list, with no default entry.
            if (workshopTemplates.Any())
            {
                // When templates are not searched manually, a default entry is placed first, ahead
                // of the real templates.
                if (!session.MobileSystemOptions.ManualWsjTemplateSearch)
                {
                    templates.Add(new WorkshopTemplate
                    {
                        Default = true
                    });
                }

                var workshopJobTemplates = workshopTemplates.Select(a => new WorkshopTemplate
                {
                    TemplateCode = a.JobNo,
                    Description = a.JobDesc,
                    TestCode = a.TestCode,
                    TheirRef = a.TheirRef,
                    Acct = a.Acct,
                    JobType = a.JobType,
                    TemplateServicePeriod = a.TemplateServicePeriod,
                    TemplateParts = a.TemplateParts,
                    PerType = a.PerType,
                    Default = false
                }).ToList();

                foreach (var job in workshopJobTemplates)
                {
                    templates.Add(job);
                }
            }

            return templates;
        }

        /// <summary>
        /// Reads the templates from one cached JSON row in SerializedData; if that row is absent
        /// the list is empty.
        /// </summary>
        private List<WorkshopTemplate> GetWorkshopTemplatesOffLine(string searchText = "")
        {
            var json = session.DBData.GetTable<SerializedData>().SingleOrDefault(a => a.Identifier == "WorkshopJobTemplateSearchResult");
            if (json == null)
            {
                return new List<WorkshopTemplate>();
            }

            var workshopTemplates = JsonConvert.DeserializeObject<List<WorkshopJobTemplateSearchResult>>(json.Data);
            List<WorkshopTemplate> templates = new List<WorkshopTemplate>();

            if (workshopTemplates.Any())
            {
                if (!session.MobileSystemOptions.ManualWsjTemplateSearch)
                {
                    templates.Add(new WorkshopTemplate
                    {
                        Acct = string.Empty,
                        Default = true
                    });
                }

                // Null text fields and part lists are replaced with empty values here so the
                // Contains filter below can read them.
                var workshopJobTemplates = workshopTemplates.Select(a => new WorkshopTemplate
                {
                    TemplateCode = a.JobNo,
                    Description = a.JobDesc ?? string.Empty,
                    TestCode = a.TestCode ?? string.Empty,
                    TheirRef = a.TheirRef ?? string.Empty,
                    Acct = a.Acct ?? string.Empty,
                    JobType = a.JobType,
                    TemplateServicePeriod = a.TemplateServicePeriod,
                    TemplateParts = a.TemplateParts ?? new List<WrkTransDto>(),
                    PerType = a.PerType,
                    Default = false
                }).ToList();

                foreach (var job in workshopJobTemplates)
                {
                    templates.Add(job);
                }
            }

            // The filter is a case-sensitive match against description, template code or account;
            // for example "AB" keeps code "AB12" but not "ab12".
            return templates.Where(a => a.Description.Contains(searchText) 
                || a.TemplateCode.Contains(searchText) 
                || a.Acct.Contains(searchText)).ToList();
        }

        /// <summary>
        /// Public entry for the template picker's result, running the same update as a template
        /// selection.
        /// </summary>
        public void HandleTemplateUpdateOnActivityResult()
        {
            HandleTemplateUpdate();
        }

        /// <summary>
        /// Resets the fields a template fills, then applies the selected template's service period,
        /// job type, test code, account, description and reference; SelectedTemplate must be set.
        /// </summary>
        protected override void HandleTemplateUpdate()
        {
            TestCode = string.Empty;
            JobDescription = string.Empty;

            // An accessory keeps the account that Initialise took from the item.
            if(stockItem.Type != StockItemEnums.ItemType.Accessory)
            {
                AccountNumber = string.Empty;
            }
            

            // Removes the service period added by an earlier template so that at most one template
            // period is in the list.
            if (ServicePeriods.Any(a => a.FromTemplate))
            {
                ServicePeriods.Remove(ServicePeriods.Single(a => a.FromTemplate));
                PeriodNames = ServicePeriods.Select(a => a.Name).ToList();
                SelectedServicePeriod = null;
            }
            if (SelectedTemplate.TemplateServicePeriod != null)
            {
                // If a loaded period already has the template's PerType it is selected; otherwise
                // the template's own period is appended and its index found after the add.
                if (ServicePeriods.Any(a => (decimal)a.PeriodType == SelectedTemplate.PerType))
                {
                    SelectedServicePeriod = ServicePeriods.Single(a => (decimal)a.PeriodType == SelectedTemplate.PerType);
                    PeriodIndex = ServicePeriods.FindIndex(a => (decimal)a.PeriodType == SelectedTemplate.PerType);
                }
                else
                {
                    ServicePeriods.Add(SelectedTemplate.TemplateServicePeriod);
                    PeriodNames = ServicePeriods.Select(a => a.Name).ToList();
                    PeriodIndex = ServicePeriods.FindIndex(a => (decimal)a.PeriodType == SelectedTemplate.PerType);
                    IsServicePeriodValid = true;
                    SelectedServicePeriod = SelectedTemplate.TemplateServicePeriod;
                }
                
            }
            if (SelectedTemplate.JobType != null)
            {
                // Single requires exactly one job type with the template's type in JobTypes and
                // throws otherwise.
                SelectedJobType = JobTypes.Single(a => a.Type == SelectedTemplate.JobType);
                TypeIndex = JobTypes.FindIndex(a => a.Type == SelectedTemplate.JobType);
            }
            if (!string.IsNullOrWhiteSpace(SelectedTemplate.TestCode))
            {
                // TestSearch either fills the test from one match or opens the test picker.
                TestCode = SelectedTemplate.TestCode;
                TestSearch();
            }
            if (!string.IsNullOrWhiteSpace(SelectedTemplate.Acct) && stockItem.Type != StockItemEnums.ItemType.Accessory)
            {
                // AccountSearch either fills the account from one match or opens the account
                // picker.
                AccountNumber = SelectedTemplate.Acct;
                AccountSearch();
            }

            // Set last, so the template's description and reference replace the values cleared at
            // the top.
            JobDescription = SelectedTemplate.Description;
            TheirRef = SelectedTemplate.TheirRef;
        }

        /// <summary>
        /// Clears the service period, then handles accessories, breakdown-contract type 3 and
        /// service type 1 in turn.
        /// </summary>
        protected override void HandleJobTypeUpdate()
        {
            SelectedServicePeriod = null;

            // Accessories return early, so their item account and contract values are kept.
            if (stockItem.Type == StockItemEnums.ItemType.Accessory)
                return;

            // Type 3 fills account and contract from the stock item's contracts, and the early
            // return keeps those values from being cleared at the end.
            if (SelectedJobType.Type == 3)
            {
                if (session.Online)
                {
                    SelectBreakdownContractOnLine();
                }
                else
                {
                    SelectBreakdownContractOffLine();
                }
                return;
            }
            else if (SelectedJobType.Type == 1)
            {
                if (SelectedServicePeriod != null)
                {
                    IsServicePeriodValid = true;
                    if (!string.IsNullOrWhiteSpace(SelectedServicePeriod.TestCode))
                    {
                        TestCode = SelectedServicePeriod.TestCode;
                        TestName = SelectedServicePeriod.TestTitle;
                        IsTestCodeValid = true;
                    }
                }
                else if (ServicePeriods == null || ServicePeriods.Count == 0)
                {
                    // No loaded service periods makes the period invalid and raises
                    // NoServicePeriodsFound for the screen to react.
                    IsServicePeriodValid = false;
                    NoServicePeriodsFound?.Invoke(this, EventArgs.Empty);

                }
                else
                {
                    IsServicePeriodValid = true;
                }
            }

            // With no template chosen, or the default entry whose code is not set, account and
            // contract details are cleared.
            if (string.IsNullOrWhiteSpace(SelectedTemplate?.TemplateCode))
            {
                AccountNumber = string.Empty;
                AccountName = string.Empty;
                ContractNumber = string.Empty;
            }
        }

        private List<ServicePeriodDetails> GetServicePeriodsOnline()
        {
            // Service periods are looked up by the stock item's number; a failed transaction
            // throws.
            var servicePeriodsParameter = new TextSearchParameter { SearchText = stockItem.ItemNo };
            JSONResult getServicePeriods = session.ExecuteTransaction(TransactionType.GetServicePeriods, servicePeriodsParameter);

            if (!getServicePeriods.Success)
            {
                throw new Exception("Failed to get service periods");
            }

            return JsonConvert.DeserializeObject<List<ServicePeriodDetails>>(getServicePeriods.DataString);
        }

        private List<ServicePeriodDetails> GetServicePeriodsOffline()
        {
            // The query is materialised with ToList before the projection runs in memory; only
            // Name and TestCode are copied, so each PeriodType stays at its default value.
            return session.DBData.GetTable<StockItemActiveService>()
                .Where(a => a.ItemNo == stockItem.ItemNo)
                .ToList().Select(a => new ServicePeriodDetails
                {
                    Name = a.Name,
                    TestCode = a.TestCode
                }).ToList();
        }

        /// <summary>
        /// Zero contracts clear the contract fields and leave the job valid without one; one
        /// contract is applied directly; several go to the contract picker and leave account and
        /// contract invalid until HandleContractSearchResult.
        /// </summary>
        private void SelectBreakdownContractOffLine()
        {
            List<ContractListItem> contractDetails = GetContractDetailsOffline();

            if (contractDetails.Count == 0)
            {
                AccountNumber = string.Empty;
                AccountName = string.Empty;
                ContractNumber = string.Empty;
                ContItemRecId = string.Empty;
                DelName = string.Empty;
                DelAddress1 = string.Empty;
                DelAddress2 = string.Empty;
                DelAddress3 = string.Empty;
                DelAddress4 = string.Empty;
                PostCode = string.Empty;
                IsAccountValid = true;
                IsContractValid = true;
            }
            else if (contractDetails.Count == 1)
            {
                var contract = contractDetails[0];
                ContractNumber = contract.ContNo;
                ContItemRecId = contract.ContItemRecId;
                AccountNumber = contract.Acct;
                AccountName = contract.AccountName;
                DelName = contract.DelName;
                DelAddress1 = contract.DelAddress1;
                DelAddress2 = contract.DelAddress2;
                DelAddress3 = contract.DelAddress3;
                DelAddress4 = contract.DelAddress4;
                PostCode = contract.DelPostcode;
                if (visibilityManager is OwnStockVisibilityManager)
                {
                    (visibilityManager as OwnStockVisibilityManager).RecordStockItemOnContract();
                }
                IsAccountValid = true;
                IsContractValid = true;
            }
            else if (contractDetails.Count > 1)
            {
                // Stored so ContractSearch can reopen the same list.
                contractSelectionList = JsonConvert.SerializeObject(contractDetails);
                contractSelectionTrigger(contractSelectionList);

                if (visibilityManager is OwnStockVisibilityManager)
                {
                    (visibilityManager as OwnStockVisibilityManager).RecordStockItemOnMultipleContracts();
                }

                IsAccountValid = false;
                IsContractValid = false;
            }
        }

        private List<ContractListItem> GetContractDetailsOffline()
        {
            // On-hire contract items for this stock item are grouped per contract, keeping the
            // smallest item record id; for example rows C1/R2 and C1/R1 become one pair, C1 with
            // R1.
            List<(string ContNo, string RecId)> allContracts = session.DBData.GetTable<ContractItem>().Where(a => a.ItemNo == stockItem.ItemNo && a.Status == ContractItem.StatusEnum.OnHire)
                .ToList()
                .GroupBy(a => a.ContNo)
                .Select(a => (ContNo: a.Key, RecId: a.Min(b => b.InspRECID)))
                .ToList();

            IEnumerable<string> contNos = allContracts.Select(a => a.ContNo);

            // Contracts are loaded by those numbers and joined in memory to their item record id;
            // default emails are not mapped, so the offline path leaves them unchanged.
            return session.DBData.GetTable<Contract>()
                .Where(a => contNos.Contains(a.ContNo))
                .ToList()
                .Join(allContracts,
                    contract => contract.ContNo,
                    contItem => contItem.ContNo,
                    (contract, item) => new
                    {
                        ContractDetails = new ContractListItem
                        {
                            ContNo = contract.ContNo,
                            ContItemRecId = item.RecId,
                            Acct = contract.Acct,
                            AccountName = contract.AcctName,
                            DelName = contract.DelName,
                            DelAddress1 = contract.DelAddress1,
                            DelAddress2 = contract.DelAddress2,
                            DelAddress3 = contract.DelAddress3,
                            DelAddress4 = contract.DelAddress4,
                            DelPostcode = contract.DelPostcode
                        }
                    }).Select(a => a.ContractDetails).ToList();
        }

        /// <summary>
        /// Online counterpart of the offline lookup, asking the server for the item's contracts and
        /// applying the same zero, one or several rule; a failed transaction throws.
        /// </summary>
        private void SelectBreakdownContractOnLine()
        {
            var breakdownContractParameter = new ItemNoSearchParameter { ItemNo = stockItem.ItemNo };
            JSONResult getBreakdownContract = session.ExecuteTransaction(TransactionType.GetStockItemContracts, breakdownContractParameter);

            if (!getBreakdownContract.Success)
            {
                throw new Exception("Failed to get stock contract details");
            }

            var getBreakdownContractResult = JsonConvert.DeserializeObject<List<GetStockItemContractDetailsResult>>(getBreakdownContract.DataString);

            if (getBreakdownContractResult.Count == 0)
            {
                // With no contract, the account and contract are cleared and the contract marked
                // valid; delivery fields and IsAccountValid keep their current values.
                AccountNumber = string.Empty;
                AccountName = string.Empty;
                ContractNumber = string.Empty;
                IsContractValid = true;
            }
            else if (getBreakdownContractResult.Count == 1)
            {
                // A single contract also supplies the customer and service default emails, which
                // the offline path does not.
                var contract = getBreakdownContractResult[0];
                ContractNumber = contract.ContNo;
                ContItemRecId = contract.ContItemRecId;
                AccountNumber = contract.Acct;
                AccountName = contract.AcctName;
                DelName = contract.DelName;
                DelAddress1 = contract.DelAddress1;
                DelAddress2 = contract.DelAddress2;
                DelAddress3 = contract.DelAddress3;
                DelAddress4 = contract.DelAddress4;
                PostCode = contract.DelPostcode;
                CustomerDefaultEmail = contract.CustomerDefaultEmail;
                ServiceDefaultEmail = contract.ServiceDefaultEmail;

                if (visibilityManager is OwnStockVisibilityManager)
                {
                    (visibilityManager as OwnStockVisibilityManager).RecordStockItemOnContract();
                }

                IsContractValid = true;
                IsAccountValid = true;
            }
            else if (getBreakdownContractResult.Count > 1)
            {
                // Several contracts open the picker and mark only the contract invalid;
                // IsAccountValid is left as it was.
                contractSelectionList = JsonConvert.SerializeObject(getBreakdownContractResult);
                contractSelectionTrigger(contractSelectionList);

                if (visibilityManager is OwnStockVisibilityManager)
                {
                    (visibilityManager as OwnStockVisibilityManager).RecordStockItemOnMultipleContracts();
                }

                IsContractValid = false;
            }

        }
    }
}
