/*
 * Drives a workshop-job creation screen: it keeps a header (account, job manager, contract, type,
 * status) and a list of job items, then turns them into a CreateWorkshopJobParameters transaction
 * and local WorksOrder records. The screen state is held in viewModel, which is stored as JSON in
 * a SerializedController row tagged with the class name. Initialise reads and removes that row,
 * SaveControllerState writes it on pause, and OnActivityResume reads header status and type back
 * from it. Items arrive as serialized StockItemCorporate values through AddNewItem, which first
 * adjusts the header through HandleJobHeaderDetails. Save sends the transaction, writes the local
 * copies and then calls Reset, which discards the stored state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;

using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs;
using static elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs.CreateWorkshopJobParameters;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities;

using Newtonsoft.Json;

using static elsaRa.Mobile.CommonData.Enums.JobItemTestsEnum;
using static elsaRa.Mobile.CommonData.Models.WorksOrder;

using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobCreation
{
    public class JobCreationController : JobCreationControllerBindingBase, IMVVMController
    {
        /// <summary>
        /// Builds the job-type list for a given item type; UpdateTypes calls it again after an
        /// item's type changes.
        /// </summary>
        private readonly ISpinnerItemsFactory<WorksOrderItem.TypeEnum> typeListFactory;
        /// <summary>
        /// Receives the typed account code when a search does not return exactly one customer.
        /// </summary>
        private readonly Action<string> accountSearchTrigger;
        private readonly CustomerSearchHelper customerSearchHelper;
        private readonly JobManagerHelper jobManagerHelper;
        /// <summary>
        /// Receives the typed manager code when a search does not return exactly one job manager.
        /// </summary>
        private readonly Action<string> jobManagerSearchTrigger;
        private readonly ContractNumberSearchHelper contractNumberSearchHelper;
        /// <summary>
        /// Receives the typed contract number when a search does not return exactly one contract.
        /// </summary>
        private readonly Action<string> contractNumberSearchTrigger;
        public readonly IAppServices session;

        /// <summary>
        /// Raised after UpdateTypes has rebuilt JobTypes.
        /// </summary>
        public event EventHandler TypesUpdated;
        /// <summary>
        /// Raised by ActionSupplierRecalls with a postback that can either add the item or book it
        /// in for service.
        /// </summary>
        public event EventHandler<SupplierRecallsFoundEventArgs> SupplierRecallsFound;

        /// <summary>
        /// Job number made by GenerateTemporaryJobNo during SaveInternally; it is not cleared by
        /// Reset, so UpdateShortDescLocalDB can still find the saved header afterwards.
        /// </summary>
        public string tempJobNo;

        /// <summary>
        /// Address and contact values are filled by SearchForAddressLines from the first match, and
        /// Save sends the same values as both the collection and the delivery details.
        /// </summary>
        private string addr1 = string.Empty;
        private string addr2 = string.Empty;
        private string addr3 = string.Empty;
        private string addr4 = string.Empty;
        private string addr5 = string.Empty;
        private string pCode = string.Empty;
        private string countryID = string.Empty;
        private string contactPerson = string.Empty;
        private string telNo = string.Empty;
        private string contact = string.Empty;
        private string mobileNo = string.Empty;
        private string email = string.Empty;
        private string name = string.Empty;

        public JobCreationController(
            IAppServices session,
            ISpinnerItemsFactory<WorksOrderItem.TypeEnum> typeListFactory,
            ISpinnerItemsFactory statusListFactory,
            Action<string> accountSearchTrigger,
            Action<string> jobManagerSearchTrigger,
            Action<string> contractNumberSearchTrigger)
        {
            this.session = session;
            // The three triggers and the type factory must be supplied, because the search methods
            // and UpdateTypes call them without checking.
            this.typeListFactory = typeListFactory ?? throw new ArgumentNullException(nameof(typeListFactory));
            this.accountSearchTrigger = accountSearchTrigger ?? throw new ArgumentNullException(nameof(accountSearchTrigger));
            this.jobManagerSearchTrigger = jobManagerSearchTrigger ?? throw new ArgumentNullException(nameof(jobManagerSearchTrigger));
            this.contractNumberSearchTrigger = contractNumberSearchTrigger ?? throw new ArgumentNullException(nameof(contractNumberSearchTrigger));

            customerSearchHelper = new CustomerSearchHelper(session);
            jobManagerHelper = new JobManagerHelper(session);
            contractNumberSearchHelper = new ContractNumberSearchHelper(session);

            // Starts from the types for an item of unknown type; UpdateItem later replaces this
            // list based on the item type.
            JobTypes = typeListFactory.GetSpinnerItems(WorksOrderItem.TypeEnum.Unknown);

            GetSpinnerItems(statusListFactory);
        }

        /// <summary>
        /// Each of these three flags is true only on Corporate sessions where the matching mobile
        /// system option is also set.
        /// </summary>
        public bool IsWSJCostLinking => session.IsCorporate && session.MobileSystemOptions.WSJCostLinking;

        public bool DoNotShowEstimate => session.IsCorporate && session.MobileSystemOptions.DoNotCreateEstimateWSJ;

        public bool ShowExtraWSJStatuses => session.IsCorporate && session.MobileSystemOptions.SelectExtraWSJStatuses;

        /// <summary>
        /// Trims the status list by position, not by id. It expects ids 0 to 5 to occupy the first
        /// six entries, and it removes as many trailing entries as there are ids outside that
        /// range. For example, with nine statuses of ids 0 to 8, the extra-status option removes 3
        /// entries from index 6, leaving ids 0 to 5. Without the option it removes 7 entries from
        /// index 2, leaving ids 0 and 1.
        /// </summary>
        protected virtual void GetSpinnerItems(ISpinnerItemsFactory statusListFactory)
        {
            Statuses = statusListFactory.GetSpinnerItems();

            if (ShowExtraWSJStatuses)
            {
                var statusesNotToShow = Statuses.Where(a => a.DatabaseId != 0 && a.DatabaseId != 1 && a.DatabaseId != 2 && a.DatabaseId != 3 && a.DatabaseId != 4 && a.DatabaseId != 5);
                Statuses.RemoveRange(6, statusesNotToShow.Count());
            }
            else
            {
                var statusesNotToShow = Statuses.Where(a => a.DatabaseId != 0 && a.DatabaseId != 1);
                Statuses.RemoveRange(2, statusesNotToShow.Count());
            }

            // Drops the first entry, which is expected to be the Estimate status, so new jobs
            // start at Pending as Initialise sets.
            if (DoNotShowEstimate)
            {
                Statuses.RemoveRange(0, 1);
            }

        }

        public virtual void Initialise()
        {
            // All stored rows for this controller are read and then deleted, so saved state is
            // used once. SaveControllerState writes it again on the next pause.
            var savedController = session.DBApp.GetTable<SerializedController>()
                .Where(a => a.Tag == nameof(JobCreationController)).ToList();

            session.DBApp.DeleteCollection(savedController);

            JobCreationViewModel savedViewModel = null;

            // State is restored only when exactly one row was found. With zero rows or several, a
            // fresh view model is built, although all of the rows have already been deleted.
            if (savedController.Count == 1)
            {
                savedViewModel = JsonConvert.DeserializeObject<JobCreationViewModel>(savedController.Single().Data);
            }

            // A fresh job gets a dummy record id, today's date as both job date and estimated
            // completion, and Pending or Estimate as both current and original status.
            viewModel = savedViewModel ?? new JobCreationViewModel
                                          {
                                              RecId = Support.GetDummyRecId(session.AppSettings.ProductType),
                                              Jobdate = DateTime.Now,
                                              EstimatedCompletionDate = DateTime.Now,
                                              Status = DoNotShowEstimate ? WorksOrder.StatusEnum.Pending : WorksOrder.StatusEnum.Estimate,
                                              OriginalStatus = DoNotShowEstimate ? WorksOrder.StatusEnum.Pending : WorksOrder.StatusEnum.Estimate
                                          };

            if (savedViewModel != null)
            {
                // Copies the item lists across again and points CreatedItemsList at the restored
                // list, so later additions and removals act on the list that gets serialized.
                viewModel.CreatedItemsList = savedViewModel.CreatedItemsList;
                CreatedItemsList = viewModel.CreatedItemsList;
                viewModel.JobItems = savedViewModel.JobItems;
            }

            // SingleOrDefault returns null when no entry matches, and IndexOf then gives -1 as
            // long as the list holds no null entry, so an unmatched status or type leaves nothing
            // selected.
            var status = Statuses.SingleOrDefault(a => a.DatabaseId == (decimal)viewModel.Status);
            StatusIndex = Statuses.IndexOf(status);

            var type = JobTypes.SingleOrDefault(a => a.DatabaseId == (decimal)viewModel.Type);
            TypeIndex = JobTypes.IndexOf(type);

            // With no manager set, the current user is looked up as the default job manager. If
            // that lookup does not return exactly one match, the code is cleared and passed to the
            // manager trigger.
            if (string.IsNullOrEmpty(JobManagerCode))
            {
                JobManagerCode = session.Userlicence.Username;
                SearchForJobManager();
            }
        }

        public void OnActivityPause()
        {
            SaveControllerState();
        }

        public void SaveControllerState()
        {
            // Nothing is written after Reset has cleared viewModel. Otherwise the single row
            // tagged with this controller is replaced by the current JSON.
            if (viewModel != null)
            {
                var jsonString = JsonConvert.SerializeObject(viewModel);
                var savedController = new SerializedController() { Tag = nameof(JobCreationController), Data = jsonString };
                Expression<Func<SerializedController, bool>> predicate = a => a.Tag == nameof(JobCreationController);
                session.DBApp.FlushSingleByFilter(savedController, predicate);

            }
        }

        public void OnActivityResume()
        {
            // Skipped after Reset, because there is then no view model to restore into.
            if (viewModel != null)
            {
                RestoreJobHeaderState();
            }
        }

        /// <summary>
        /// Reads the stored row without deleting it and copies back only Status and Type. It then
        /// picks the type selection and decides whether the account controls are locked.
        /// </summary>
        private void RestoreJobHeaderState()
        {
            var savedController = session.DBApp.GetTable<SerializedController>()
                .Where(a => a.Tag == nameof(JobCreationController)).FirstOrDefault();
            if (savedController == null)
                return;

            var savedViewModel = JsonConvert.DeserializeObject<JobCreationViewModel>(savedController.Data);
            viewModel.Status = savedViewModel.Status;
            viewModel.Type = savedViewModel.Type;

            var type = JobTypes.SingleOrDefault(a => a.DatabaseId == (decimal)viewModel.Type);

            // Any customer-created item locks the account controls and keeps the current type
            // selection.
            if (CreatedItemsList.Any())
            {
                LockJobHeaderAccountControls = true;
                return;
            }

            // When the stored type is not in JobTypes, the presence of any non-breakdown item wins
            // first. It selects the index equal to the Normal enum value and locks the account
            // controls.
            if (type == null && !CreatedItemsList.Any())
            {
                if (JobItems.Any((a) => (a.Type != WorksOrderItem.TypeEnum.Breakdown)))
                {
                    TypeIndex = (int)WorksOrder.TypeEnum.Normal;
                    LockJobHeaderAccountControls = true;
                    return;
                }
            }

            // Reached only when every item is a breakdown item or there are no items. With at
            // least one breakdown item, the first type entry is selected; with no items, the
            // method falls through and TypeIndex becomes -1.
            if (type == null && !CreatedItemsList.Any())
            {
                if (JobItems.Any((a) => (a.Type == WorksOrderItem.TypeEnum.Breakdown)))
                {
                    TypeIndex = 0;
                    LockJobHeaderAccountControls = true;
                    return;
                }
            }

            TypeIndex = JobTypes.IndexOf(type);
        }

        /// <summary>
        /// Deletes the stored rows for this controller and for "JobItemController", and clears
        /// viewModel so that later pause and resume calls do nothing.
        /// </summary>
        public void Reset()
        {
            var savedController = session.DBApp.GetTable<SerializedController>()
                .Where(a => a.Tag == nameof(JobCreationController)).FirstOrDefault();
            session.DBApp.Delete(savedController);

            viewModel = null;
            var tempSavedController = session.DBApp.GetTable<SerializedController>()
                .Where(a => a.Tag == "JobItemController").FirstOrDefault();
            session.DBApp.Delete(tempSavedController);
        }

        /// <summary>
        /// Exactly one customer match fills the code and name and copies the code onto every
        /// created item. Zero or several matches clear both fields and hand the typed code to
        /// accountSearchTrigger.
        /// </summary>
        public void SearchForAccount()
        {
            var searchResults = customerSearchHelper.Search(AccountCode);
            if (searchResults.Count == 1)
            {
                UpdateAccountDetails(searchResults[0].Code, searchResults[0].Name);
                UpdateCreatedItemsAccountDetails(searchResults[0].Code);
            }
            else
            {
                var code = AccountCode;
                AccountCode = string.Empty;
                AccountName = string.Empty;
                accountSearchTrigger(code);
            }
        }

        public void UpdateAccountDetails(string code, string name)
        {
            AccountCode = code;
            AccountName = name;
        }

        public void UpdateCreatedItemsAccountDetails(string code)
        {
            // Keeps created customer items tied to the header account when it changes.
            CreatedItemsList.ForEach(a => a.CustomerCode = code);
        }

        /// <summary>
        /// Follows the same one-match rule as SearchForAccount. Any other result count clears code,
        /// name and username and passes the typed code on.
        /// </summary>
        public void SearchForJobManager()
        {
            var jobManagerResults = jobManagerHelper.Search(JobManagerCode);
            if (jobManagerResults.Count == 1)
            {
                UpdateJobManagerDetails(jobManagerResults[0].Code, jobManagerResults[0].Name, jobManagerResults[0].UserName);
            }
            else
            {
                var code = JobManagerCode;
                JobManagerCode = string.Empty;
                JobManagerName = string.Empty;
                JobManagerUserName = string.Empty;
                jobManagerSearchTrigger(code);
            }
        }

        public void UpdateJobManagerDetails(string code, string name, string userName)
        {
            JobManagerCode = code;
            JobManagerName = name;
            JobManagerUserName = userName;
        }

        /// <summary>
        /// Follows the same one-match rule as SearchForAccount, using contract number and details.
        /// </summary>
        public void SearchForContract()
        {
            var contractNumberResults = contractNumberSearchHelper.Search(ContractNumber);
            if (contractNumberResults.Count == 1)
            {
                UpdateContractDetails(contractNumberResults[0].ContNo, contractNumberResults[0].Details);
            }
            else
            {
                var code = ContractNumber;
                ContractNumber = string.Empty;
                ContractDetails = string.Empty;
                contractNumberSearchTrigger(code);
            }
        }

        public void UpdateContractDetails(string contNo, string details)
        {
            ContractNumber = contNo;
            ContractDetails = details;
        }

        /// <summary>
        /// Header handling runs first, because it may set the account, type and lock state before
        /// the item is added. Every new item starts with quantity 1 and a manual status cast from
        /// the header status.
        /// </summary>
        public void AddNewItem(string serializedItem, bool isCreateItem = false, bool isDirectAllocation = false)
        {
            HandleJobHeaderDetails(serializedItem, isCreateItem, isDirectAllocation);

            var newStockItem = JsonConvert.DeserializeObject<StockItemCorporate>(serializedItem);


            var newJobItem = new WorksOrderItem
            {
                InspRECID = Support.GetDummyRecId(session.AppSettings.ProductType),
                ItemNo = newStockItem.ItemNo,
                Description = newStockItem.Description,
                SubGrp = newStockItem.GrpCode,
                SerialNo = newStockItem.SerialNo,
                Unique = newStockItem.Unique,
                Qty = 1,
                ManualStatus = (WorksOrderItem.ManualStatusEnum)viewModel.Status,
                CurrDepot = newStockItem.CurrentDepot,
                ShortageChkExempt = newStockItem.ShortageChkExempt,
                Metered = newStockItem.Metered,
                MeterReading = (double)newStockItem.Meter,
                MeterInitial = (double)newStockItem.Meter
            };

            // Only the first item with a given ItemNo gets the final inspection test and a fresh
            // test record id. A second copy of the same item number gets neither.
            if (session.MobileSystemOptions.FinalInspection && !JobItems.Any(a => a.ItemNo == newStockItem.ItemNo))
            {
                newJobItem.FinalInspectionTestCode = newStockItem.FinalInspectionTestCode;
                newJobItem.FinalInspectionTestName = newStockItem.FinalInspectionTestName;
                newJobItem.FinalInspectionJobItemTestRecid = Support.GetDummyRecId(session.AppSettings.ProductType);
            }

            // Direct allocations also skip all header changes inside HandleJobHeaderDetails.
            if (isDirectAllocation)
            {
                newJobItem.Type = WorksOrderItem.TypeEnum.DirectAllocation;
            }

            JobItems.Add(newJobItem);
        }

        /// <summary>
        /// Returns true when the item has recalls. The item is then not added here, and the
        /// SupplierRecallsFound handler decides through the postback whether to add it.
        /// </summary>
        public bool DoesItemHaveSupplierRecalls(string serializedItem)
        {
            var stockItem = JsonConvert.DeserializeObject<StockItemCorporate>(serializedItem);

            if (ActionSupplierRecalls(stockItem.SupplierRecalls, stockItem))
            {
                return true;
            }

            return false;
        }

        private bool ActionSupplierRecalls(List<SupplierRecallDTO> supplierRecalls, StockItemCorporate item)
        {
            // With no recalls, nothing is raised and false is returned.
            if (supplierRecalls.Count > 0)
            {
                var postback = BuildPostback(item, supplierRecalls);

                SupplierRecallsFound?.Invoke(this, new SupplierRecallsFoundEventArgs(postback));

                return true;
            }

            return false;
        }

        private SupplierRecallWarningPostBack BuildPostback(StockItemCorporate item, List<SupplierRecallDTO> supplierRecalls)
        {
            // Unique items produce the HasRecalls message and other items produce the IsBatch
            // message.
            var messageType = item.Unique ? CommonData.Enums.SupplierRecallEnums.SupplierRecallMessageType.HasRecalls : CommonData.Enums.SupplierRecallEnums.SupplierRecallMessageType.IsBatch;

            return new SupplierRecallWarningPostBack(
                        () =>
                        {
                            // The first action adds the item through AddNewItem with default
                            // flags, so it counts as neither a created item nor a direct
                            // allocation.
                            AddNewItem(JsonConvert.SerializeObject(item));
                        },
                        () =>
                        {
                            // The second action queues a BookinService transaction built for the
                            // item number instead of adding it.
                            session.SaveTransaction(TransactionType.BookinService, ItemHelperCorporate.BuildBookinParameters(item.ItemNo, session));
                        },
                        messageType,
                        supplierRecalls);
        }

        /// <summary>
        /// Sets the header account, type and account-control lock from the incoming item, then
        /// saves controller state. The breakdown early return and direct allocations leave before
        /// that save.
        /// </summary>
        private void HandleJobHeaderDetails(string serializedItem, bool isCreatedItem, bool isDirectAllocation)
        {
            if (isDirectAllocation)
            {
                return;
            }

            var newStockItem = JsonConvert.DeserializeObject<StockItemCorporate>(serializedItem);
            // A customer-created item is recorded so that Save sends it as a new stock item. Its
            // customer code fills AccountCode; a blank code leaves the account controls unlocked.
            if (isCreatedItem)
            {
                CreatedItemsList.Add(newStockItem);
                AccountCode = newStockItem.CustomerCode;

                if (!string.IsNullOrWhiteSpace(newStockItem.CustomerCode))
                {
                    SearchForAccount();
                    LockJobHeaderAccountControls = true;
                }
                else
                {
                    LockJobHeaderAccountControls = false;
                }

                // A job already set to JobBreakdown keeps that type, and the method returns before
                // updating the type selection or saving state.
                if (viewModel.Type == WorksOrder.TypeEnum.JobBreakdown)
                {
                    return;
                }

                viewModel.Type = WorksOrder.TypeEnum.Normal;
                var jobType = JobTypes.SingleOrDefault(a => a.DatabaseId == (decimal)viewModel.Type);
                TypeIndex = JobTypes.IndexOf(jobType);
            }
            else
            {
                // A stock item without a customer makes the job a CustomerItem job. An item with a
                // customer looks up that account and makes the job Normal. JobBreakdown is kept in
                // both cases.
                if (string.IsNullOrEmpty(newStockItem.CustomerCode))
                {
                    if (viewModel.Type != WorksOrder.TypeEnum.JobBreakdown)
                    {
                        viewModel.Type = WorksOrder.TypeEnum.CustomerItem;
                    }
                }
                else
                {
                    AccountCode = newStockItem.CustomerCode;
                    SearchForAccount();

                    if (viewModel.Type != WorksOrder.TypeEnum.JobBreakdown)
                    {
                        viewModel.Type = WorksOrder.TypeEnum.Normal;
                    }
                }

                var jobType = JobTypes.SingleOrDefault(a => a.DatabaseId == (decimal)viewModel.Type);
                TypeIndex = JobTypes.IndexOf(jobType);

                // Adding any existing stock item locks the account controls, whether or not it
                // carried a customer code.
                LockJobHeaderAccountControls = true;
            }

            SaveControllerState();
        }

        public WorksOrder.TypeEnum GetJobType()
        {
            return viewModel.Type;
        }

        public WorksOrder.StatusEnum GetHeaderStatus()
        {
            return viewModel.Status;
        }

        /// <summary>
        /// Finds the item by its InspRECID, copies the edited values onto it, and rebuilds the job
        /// types for its new type. A missing id throws ArgumentException, and two items sharing the
        /// id make SingleOrDefault throw.
        /// </summary>
        public void UpdateItem(JobItemViewModel viewModel)
        {
            var itemToUpdate = JobItems.SingleOrDefault(a => a.InspRECID == viewModel.JobItemRecId);
            if (itemToUpdate == null)
            {
                throw new ArgumentException(@"Item not found for recID " + viewModel.JobItemRecId);
            }

            UpdateWorksOrderItem(viewModel, itemToUpdate);

            UpdateTypes(itemToUpdate.Type);
        }

        private void UpdateTypes(WorksOrderItem.TypeEnum type)
        {
            // Clears and refills the existing JobTypes list in place instead of replacing it, so
            // anything holding the list sees the new entries. The event is raised afterwards.
            var newJobTypes = typeListFactory.GetSpinnerItems(type);

            JobTypes.Clear();

            foreach (var item in newJobTypes)
            {
                JobTypes.Add(item);
            }

            TypesUpdated?.Invoke(this, EventArgs.Empty);
        }

        private static void UpdateWorksOrderItem(JobItemViewModel viewModel, WorksOrderItem itemToUpdate)
        {

            // A blank final inspection code removes the item's final inspection. A non-blank code
            // leaves the item's existing final inspection values unchanged.
            if (string.IsNullOrWhiteSpace(viewModel.FinalInspectionTestCode))
            {
                itemToUpdate.FinalInspectionTestCode = string.Empty;
                itemToUpdate.FinalInspectionTestName = string.Empty;
                itemToUpdate.FinalInspectionJobItemTestRecid = string.Empty;
            }

            itemToUpdate.Qty = (double)viewModel.Quantity;
            itemToUpdate.Type = viewModel.JobItemType;
            itemToUpdate.ServiceType = viewModel.ServiceTypeCode;
            itemToUpdate.UpdateLastService = viewModel.UpdateLastService;
            itemToUpdate.Memo = viewModel.Memo;
            itemToUpdate.ManualStatus = viewModel.ManualStatus;
            itemToUpdate.ChargeCode = viewModel.ChargeCode;
            itemToUpdate.ChargeCodeName = viewModel.ChargeCodeName;
            itemToUpdate.OverrideStockCheck = viewModel.OverrideStockCheck;

            // Tests are matched by TestCode: codes in the view model but not on the item are added
            // as pending, with a new dummy record id. The filter is lazy and checks the item's
            // current tests on each step, so a code repeated in the view model is added only once.
            var testsToAdd = viewModel.Tests.Where((vm) => !itemToUpdate.Tests.Any(item => item.TestCode == vm.TestCode));
            foreach (var vm in testsToAdd)
            {
                itemToUpdate.Tests.Add(new WorksOrderItemTest
                {
                    TestCode = vm.TestCode,
                    Title = vm.Title,
                    Status = WorksOrderItemTest.TestStatus.pending,
                    InspParItem = itemToUpdate.ItemNo,
                    InspRecID = Support.GetDummyRecId(ElsaRaProductVersionEnum.Corporate)
                });
            }

            // ToList takes a snapshot of the tests to remove before any removal, so the item's
            // Tests collection is not changed while the query is still reading it.
            var testsToRemove = itemToUpdate.Tests.Where(
                                                                    (jobItem) => !viewModel.Tests.Any((vm) => vm.TestCode == jobItem.TestCode)).ToList();
            foreach (var result in testsToRemove)
            {
                itemToUpdate.Tests.Remove(result);
            }

            // Parts are matched the same way by Key. New allocations start unissued and pending,
            // and only an empty RecId gets a new dummy id; any other RecId, including null, is
            // kept.
            var partsToAdd = viewModel.Parts.Where((vm) => !itemToUpdate.Allocations.Any(parts => parts.Key == vm.Key));
            foreach (var vm in partsToAdd)
            {
                itemToUpdate.Allocations.Add(new WorksOrderAllocation
                {
                    Type = vm.AllocationType,
                    InspPARITEM = vm.ParentRecId,
                    Issued = false,
                    IsRechargeable = vm.Recharge,
                    Depot = vm.Depot,
                    Description = vm.ItemDesc,
                    InspRECID = vm.RecId == string.Empty ? Support.GetDummyRecId(ElsaRaProductVersionEnum.Corporate) : vm.RecId,
                    Qty = vm.Quantity,
                    ItemNo = vm.ItemNo ?? string.Empty,
                    Status = WorksOrderAllocation.StatusEnum.pending,
                    Key = vm.Key
                });
            }

            var partsToRemove = itemToUpdate.Allocations.Where((part) => !viewModel.Parts.Any((vm) => vm.Key == part.Key)).ToList();
            foreach (var part in partsToRemove)
            {
                itemToUpdate.Allocations.Remove(part);
            }
        }

        /// <summary>
        /// Builds the header, item, created-stock-item and document parameters, queues them as one
        /// transaction, writes the local copies and then Resets. SaveInternally must run before
        /// Reset, because Reset discards the stored state and the view model.
        /// </summary>
        public virtual void Save(TransactionType transactionType, bool jobStarted)
        {
            // Maps one job item to its creation parameters. OnSite is 1 only for on-site
            // inspection or service, and a service type code is sent only for Service items.
            CreateJobItemParameters GetItemParam(WorksOrderItem a)
            {
                var result = new CreateJobItemParameters
                {
                    ItemNo = a.ItemNo,
                    JobItemType = a.Type,
                    Quantity = (decimal)a.Qty,
                    UpdateLastService = a.UpdateLastService,
                    ItemRecId = a.InspRECID,
                    TestCodes = new Dictionary<string, string>(),
                    Memo = a.Memo,
                    SerialNumber = a.SerialNo,
                    ManualStatus = a.ManualStatus,
                    Parts = a.Allocations,
                    ChargeCode = a.ChargeCode,
                    OverrideStockCheck = a.OverrideStockCheck,
                    OnSite = (a.Type == WorksOrderItem.TypeEnum.InspectionOnSite || a.Type == WorksOrderItem.TypeEnum.ServiceOnSite) ? 1 : 0,
                    Metered = a.Metered,
                    MeterReading = a.MeterReading
                };

                if (a.Type == WorksOrderItem.TypeEnum.Service)
                {
                    result.StCode = a.ServiceType;
                }

                // TestCodes maps each test code to its test record id. Dictionary.Add throws if
                // two tests share a code, or if the final inspection code equals one of them.
                foreach (var testCode in a.Tests)
                {
                    result.TestCodes.Add(testCode.TestCode, testCode.InspRecID);
                }

                if (!string.IsNullOrWhiteSpace(a.FinalInspectionJobItemTestRecid) && !string.IsNullOrWhiteSpace(a.FinalInspectionTestCode))
                {
                    result.TestCodes.Add(a.FinalInspectionTestCode, a.FinalInspectionJobItemTestRecid);
                }

                return result;
            }

            CreateWorkshopJobParameters.CreateStockItemParameters GetCreateStockItemParam(StockItemCorporate a)
            {
                return new CreateWorkshopJobParameters.CreateStockItemParameters
                {

                    SerializedStockItem = JsonConvert.SerializeObject(a)
                };
            }

            CreateWorkshopJobParameters.CreateJobDocumentParameters GetCreateJobDocumentParam(AttachedDocuments a)
            {
                return new CreateWorkshopJobParameters.CreateJobDocumentParameters
                {
                    SerializedDocument = JsonConvert.SerializeObject(a)
                };
            }

            // A push notification is requested only when the job manager is someone other than the
            // current user, the status is not Estimate, and the job has not been started.
            var pushResponse = session.Userlicence.Username != JobManagerCode && viewModel.Status != WorksOrder.StatusEnum.Estimate && !jobStarted;

            var jobHdrParameters = new CreateWorkshopJobParameters.CreateJobHdrParameters
            {
                Acct = AccountCode,
                AcctName = AccountName,
                ContactPerson = contactPerson,
                CollName = name,
                CollContact = contact,
                CollEmail = email,
                CollMobileNumber = mobileNo,
                CollCountryID = countryID,
                CollAddr1 = addr1,
                CollAddr2 = addr2,
                CollAddr3 = addr3,
                CollAddr4 = addr4,
                CollAddr5 = addr5,
                CollPCode = pCode,
                CollTelNo = telNo,
                DelName = name,
                DelContact = contact,
                DelEmail = email,
                DelMobileNumber = mobileNo,
                DelCountryID = countryID,
                DelAddr1 = addr1,
                DelAddr2 = addr2,
                DelAddr3 = addr3,
                DelAddr4 = addr4,
                DelAddr5 = addr5,
                DelPCode = pCode,
                DelTelNo = telNo,
                Depot = session.MobileSystemOptions.CreateWSJInItemDepot
                    ? JobItems.Select(a => a.CurrDepot).FirstOrDefault()
                    : session.Depot,
                JobType = SelectedHeaderType,
                JobManager = JobManagerCode ?? string.Empty,
                MobileUsername = session.Userlicence.Username,
                RecId = viewModel.RecId,
                JobDate = DateTime.Now,
                EstimatedCompletionDate = EstimatedCompletionDate,
                HeaderStatus = viewModel.Status,
                CreatePushNotification = pushResponse,
                ContNo = ContractNumber,
                WSJCostLinking = IsWSJCostLinking,
                ShortDesc = ShortDesc,
                ShowExtraWSJStatuses = ShowExtraWSJStatuses,
                CreateWSJInItemDepot = session.MobileSystemOptions.CreateWSJInItemDepot
            };

            var createJobItemParams = JobItems.Select(a => GetItemParam(a)).ToList();


            // Created customer items and attached documents are sent as JSON strings inside their
            // parameter objects.
            var createStockItemParams = CreatedItemsList.Select(GetCreateStockItemParam).ToList();

            var createDocItemParams = WorkshopJobDocuments.Select(GetCreateJobDocumentParam).ToList();

            var parameters = new CreateWorkshopJobParameters
            {
                JobHdrCreationDetails = jobHdrParameters,
                JobItemCreationDetails = createJobItemParams,
                CustomerItemCreationDetails = createStockItemParams,
                JobDocumentDetails = createDocItemParams
            };

            session.SaveTransaction(transactionType, parameters);

            SaveInternally(parameters);

            Reset();
        }

        public string GenerateTemporaryJobNo(CreateWorkshopJobParameters.CreateJobHdrParameters jobHdrParameters)
        {
            // Joins the job date's default string form and the header record id with " - ", giving
            // text like "<date text> - <RecId>". The result is used as a local job number until a
            // real one exists.
            return jobHdrParameters.JobDate.ToString() + " - " + jobHdrParameters.RecId;
        }

        /// <summary>
        /// Writes the local copies under tempJobNo: the header, one document per attached document
        /// with OrderNo set to the temporary number, each job item with its tests, final inspection
        /// and allocations, and every created stock item.
        /// </summary>
        protected virtual void SaveInternally(CreateWorkshopJobParameters parameters)
        {
            var jobParams = parameters.JobHdrCreationDetails;
            var dt = parameters.JobDocumentDetails;

            tempJobNo = GenerateTemporaryJobNo(jobParams);

            var newHeader = new WorksOrder
            {
                JobNo = tempJobNo,
                Type = jobParams.JobType,
                Acct = jobParams.Acct,
                AcctName = jobParams.AcctName,
                EstCompDate = jobParams.EstimatedCompletionDate,
                Depot = jobParams.Depot,
                JobDate = jobParams.JobDate,
                Username = jobParams.MobileUsername,
                Manager = JobManagerCode,
                ManagerName = JobManagerName,
                Status = jobParams.HeaderStatus,
                InspRECID = jobParams.RecId,
                BrkContNo = jobParams.JobType == WorksOrder.TypeEnum.JobBreakdown ? jobParams.ContNo : string.Empty,
                ContNo = jobParams.ContNo,
                ShortDesc = jobParams.ShortDesc
            };

            session.DBData.Save(newHeader);

            foreach (var item in dt)
            {
                var newAttachedDocument = JsonConvert.DeserializeObject<AttachedDocuments>(item.SerializedDocument);
                var newCreatedDocument = new AttachedDocuments
                {
                    DocumentSource = newAttachedDocument.DocumentSource,
                    RecID = newAttachedDocument.RecID,
                    OrderNo = tempJobNo,
                    FileName = newAttachedDocument.FileName,
                    FilePath = newAttachedDocument.FilePath,
                    IsAuthorisationNote = newAttachedDocument.IsAuthorisationNote,
                    IsAcknowledgment = newAttachedDocument.IsAcknowledgment,
                    IsEstimate = newAttachedDocument.IsEstimate,
                    IsJobSheet = newAttachedDocument.IsJobSheet,
                    IsCompletionNote = newAttachedDocument.IsCompletionNote,
                    IsReturnNote = newAttachedDocument.IsReturnNote,
                    IsInvoice = newAttachedDocument.IsInvoice,
                };

                session.DBData.Save(newCreatedDocument);
            }

            foreach (var p in JobItems)
            {
                // The JobItems objects themselves get the temporary job number before saving, so
                // the in-memory items are changed as well.
                var item = p;
                item.JobNo = tempJobNo;

                session.DBData.Save(item);

                foreach (var test in item.Tests)
                {
                    // Tests are saved as new objects that carry the job number and point to their
                    // parent item's record id.
                    var testToSave = new WorksOrderItemTest
                    {
                        TestCode = test.TestCode,
                        InspParItem = p.InspRECID,
                        InspRecID = test.InspRecID,
                        Status = test.Status,
                        JobNo = tempJobNo,
                        Title = test.Title,
                        Inspection = test.Inspection
                    };

                    session.DBData.Save(testToSave);
                }

                // A final inspection row is written only when the item has both a test record id
                // and a test code, the same condition GetItemParam uses.
                if (!string.IsNullOrWhiteSpace(p.FinalInspectionJobItemTestRecid) &&
                    !string.IsNullOrWhiteSpace(p.FinalInspectionTestCode))
                {
                    var newFinalInspection = new WorksOrderFinalInspection
                    {
                        JobNo = tempJobNo,
                        ItemDesc = item.Description,
                        ItemNo = item.ItemNo,
                        JobItemTestsRecid = item.FinalInspectionJobItemTestRecid,
                        SerialNo = item.SerialNo,
                        Status = JobItemTestsEnum.Status.pending,
                        TestCode = item.FinalInspectionTestCode,
                        TestName = item.FinalInspectionTestName,
                        JobRecid = jobParams.RecId,
                        JobItemRecid = p.InspRECID
                    };

                    session.DBData.Save(newFinalInspection);
                }

                foreach (var result in p.Allocations)
                {
                    session.DBData.Save(result);
                }
            }

            foreach (var result in CreatedItemsList)
            {
                session.DBData.Save(result);
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure is returned: header type, item
        /// presence, item types, item quantities, completion date, then contract.
        /// </summary>
        public IsHeaderValidEnum IsJobHeaderValid()
        {
            if (viewModel.Type == WorksOrder.TypeEnum.Unknown)
            {
                return IsHeaderValidEnum.InvalidJobHeaderType;
            }

            if (!viewModel.JobItems.Any())
            {
                return IsHeaderValidEnum.NoJobItemsOnWsj;
            }

            if (viewModel.JobItems.Any(a => a.Type == WorksOrderItem.TypeEnum.Unknown))
            {
                return IsHeaderValidEnum.InvalidJobItemType;
            }

            if (viewModel.JobItems.Any(a => a.Qty == 0))
            {
                return IsHeaderValidEnum.InvalidJobItemQuantity;
            }

            // Only the date part of the job date is compared, so any completion time on the same
            // day passes.
            if (viewModel.EstimatedCompletionDate < viewModel.Jobdate.Date)
            {
                return IsHeaderValidEnum.InvalidCompletionDate;
            }

            // Online with a contract number entered, this runs a server search; offline it always
            // passes.
            if (!isValidContract())
            {
                return IsHeaderValidEnum.InvalidContractNumber;
            }

            return IsHeaderValidEnum.Success;
        }

        /// <summary>
        /// Removing a job item also removes the created stock item with the same ItemNo, and
        /// account controls unlock once no created items remain. Two created items sharing an
        /// ItemNo make SingleOrDefault throw.
        /// </summary>
        public virtual void RemoveItem(WorksOrderItem jobItemToRemove)
        {
            JobItems.Remove(jobItemToRemove);
            var newStockItem = CreatedItemsList.SingleOrDefault(a => a.ItemNo == jobItemToRemove.ItemNo);
            if (newStockItem != null)
            {
                CreatedItemsList.Remove(newStockItem);
            }
            if (!CreatedItemsList.Any())
            {
                LockJobHeaderAccountControls = false;
            }
        }

        /// <summary>
        /// These three reset methods clear the dependent name or details only when the code is
        /// exactly the empty string. Null leaves the values as they are.
        /// </summary>
        public void ResetAccountName()
        {
            if (AccountCode == string.Empty)
            {
                AccountName = string.Empty;
            }
        }

        public void ResetJobManagerName()
        {
            if (JobManagerCode == string.Empty)
            {
                JobManagerName = string.Empty;
            }
        }

        public void ResetContractDetails()
        {
            if (ContractNumber == string.Empty)
            {
                ContractDetails = string.Empty;
            }
        }

        /// <summary>
        /// Clears only the contract number, leaving ContractDetails in place, unless the job is a
        /// breakdown job or cost linking is on.
        /// </summary>
        public void ResetContractDetailsWhenJobIsNotBreakdown()
        {
            if (viewModel.Type != WorksOrder.TypeEnum.JobBreakdown && !IsWSJCostLinking)
            {
                ContractNumber = string.Empty;
            }
        }

        /// <summary>
        /// Does nothing until Save has set tempJobNo, or when no local header has that job number.
        /// </summary>
        public void UpdateShortDescLocalDB()
        {
            if (!string.IsNullOrWhiteSpace(tempJobNo))
            {
                var workshopJob = session.DBData.GetTable<WorksOrder>().Where(x => x.JobNo == tempJobNo).FirstOrDefault();
                if (workshopJob != null)
                {
                    workshopJob.ShortDesc = ShortDesc;
                    session.DBData.Save(workshopJob);
                }
            }
        }

        /// <summary>
        /// Runs only when the selected status index differs from the index of the original status.
        /// Only indexes 1, 2 and 4 lift item manual statuses, and an item is raised to the index
        /// value only when it is lower. For example, with index 2, an item at 1 becomes 2 while an
        /// item at 3 stays. With partial deliveries on, only items whose DelNow is 1 are changed.
        /// </summary>
        public void UpdateItemManualStatus()
        {
            var originalStatus = Statuses.SingleOrDefault(a => a.DatabaseId == (decimal)viewModel.OriginalStatus);
            if (Statuses.IndexOf(originalStatus) != StatusIndex)
            {
                foreach (var jobItem in JobItems)
                {
                    if (StatusIndex == 1 || StatusIndex == 2 || StatusIndex == 4)
                    {
                        if ((int)jobItem.ManualStatus < StatusIndex)
                        {
                            if (!session.SystemOptions.PartialDels || (session.SystemOptions.PartialDels && jobItem.DelNow == 1))
                            {
                                jobItem.ManualStatus = (WorksOrderItem.ManualStatusEnum)StatusIndex;
                            }
                        }
                    }
                }
            }
        }

        public virtual void RemoveDocument(AttachedDocuments jobDocumentToRemove)
        {
            WorkshopJobDocuments.Remove(jobDocumentToRemove);
        }

        /// <summary>
        /// Offline, or with no contract number, the contract counts as valid. Online, the search
        /// must return exactly one contract.
        /// </summary>
        public bool isValidContract()
        {
            if (session.Online && !string.IsNullOrWhiteSpace(ContractNumber))
            {
                var searchResults = contractNumberSearchHelper.Search(ContractNumber);

                if (!(searchResults.Count == 1))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Does nothing offline, and also does nothing when no match is found, so the address
        /// fields keep earlier values. Only the first result is used, and null parts become empty
        /// strings.
        /// </summary>
        public void SearchForAddressLines()
        {
            if (session.Online)
            {
                var addressLines = SearchAddressLines(AccountCode);
                if (addressLines != null && addressLines.Count > 0)
                {
                    addr1 = addressLines[0].Addr1 ?? string.Empty;
                    addr2 = addressLines[0].Addr2 ?? string.Empty;
                    addr3 = addressLines[0].Addr3 ?? string.Empty;
                    addr4 = addressLines[0].Addr4 ?? string.Empty;
                    addr5 = addressLines[0].Addr5 ?? string.Empty;
                    pCode = addressLines[0].PostCode ?? string.Empty;
                    countryID = addressLines[0].CountryID ?? string.Empty;
                    contactPerson = addressLines[0].ContactPerson ?? string.Empty;
                    telNo = addressLines[0].TelNo ?? string.Empty;
                    contact = addressLines[0].Contact ?? string.Empty;
                    email = addressLines[0].Email ?? string.Empty;
                    mobileNo = addressLines[0].MobileNumber ?? string.Empty;
                    name = addressLines[0].Name ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Queries the server for address lines matching the text in the session depot. A failed
        /// call or a null result gives an empty list, so callers never receive null.
        /// </summary>
        public List<CustomerAddressLinesSearchResult> SearchAddressLines(string searchText)
        {
            List<CustomerAddressLinesSearchResult> theResult = null;
            var tempParameters = new TextSearchParameter
            {
                SearchText = searchText,
                DepotCode = session.Depot
            };

            var jsonResult =
                session.ExecuteTransaction(TransactionType.CustomerAddressLinesSearch, tempParameters);

            if (jsonResult.Success)
            {
                theResult =
                    (JsonConvert.DeserializeObject<List<CustomerAddressLinesSearchResult>>(jsonResult.DataString));
            }

            return theResult ?? new List<CustomerAddressLinesSearchResult>();
        }

        /// <summary>
        /// Result of IsJobHeaderValid: Success, or the first check that failed.
        /// </summary>
        public enum IsHeaderValidEnum
        {
            Success,
            InvalidJobItemQuantity,
            InvalidJobItemType,
            NoJobItemsOnWsj,
            InvalidJobHeaderType,
            InvalidCompletionDate,
            InvalidContractNumber,
        }
    }
}
