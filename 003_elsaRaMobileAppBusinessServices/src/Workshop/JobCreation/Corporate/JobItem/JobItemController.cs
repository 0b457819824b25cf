/*
 * Runs the job-item step of corporate workshop job creation. It loads a job item view model,
 * either a snapshot saved in the local database or the one passed in, fills the job type, service
 * type, manual status and charge code spinner lists, and keeps the selected indexes in step with
 * the model. Tests and parts are added to and removed from the model, and parts are also moved to
 * and from the local JobWizardFormStateAllocation table. Initialise must run before the members
 * that read the model it sets, and OnActivityPause writes the snapshot back under the same tag
 * that Initialise reads and then deletes. AdvancedAvailabilityCheck decides whether the item's
 * stock may be used, records the outcome in OverrideStockCheck, and reports each problem to the
 * view through an event rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using static elsaRa.Mobile.CommonData.Models.WorksOrderItem;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobItem
{
    public class JobItemController : JobItemControllerBindingBase, IMVVMController
    {
        /// <summary>
        /// The view model handed to the constructor. Initialise uses it only when the local
        /// database does not hold exactly one saved snapshot; otherwise the snapshot wins.
        /// </summary>
        private readonly JobItemViewModel intentViewModel;
        /// <summary>
        /// Builds the job type spinner list from the options that GetJobTypeOptions derives from
        /// the session.
        /// </summary>
        private readonly ISpinnerItemsFactory<JobTypeSystemOptionValues> jobItemTypesFactory;
        private readonly TestSearchHelper testSearchHelper;

        /// <summary>
        /// Called with the test code whenever a search does not return exactly one match, so the
        /// caller can let the user choose or search again.
        /// </summary>
        private readonly Action<string> testSearchTrigger;
        private readonly ISpinnerItemsFactory<ManualStatusEnum> jobItemManualStatusFactory;
        public event EventHandler<ItemOtherDepotContinueQuestionEventArgs> ShowItemOtherDepotQuestion;
        public event EventHandler<ShowMessageEventArgs> ShowMessage;
        public event EventHandler<ValidationErrorEventArgs> ShowCheckStockMessage;
        public event EventHandler<ProcessTypeIndexChangeEventArgs> ProcessTypeIndexChange;
        public event EventHandler<ReRunSaveEventArgs> ReRunSave;


        /// <summary>
        /// Result of AdvancedAvailabilityCheck. DepotQuestion means ShowItemOtherDepotQuestion has
        /// been raised and the stock lookup has not run yet.
        /// </summary>
        public enum AdvancedAvailabilityCheckEnum
        {
            NotAvailable,
            Available,
            DepotQuestion
        }

        //is invalid states
        public enum IsItemValidEnum
        {
            /// <summary>
            /// Returned by IsJobItemValid. The checks run in order and the first one that fails
            /// decides the value.
            /// </summary>
            Success,
            InvalidJobItemQuantity,
            InvalidJobItemType,
            DirectAllocationMustHaveParts
        }

        public WorksOrder.StatusEnum HeaderStatus { get; set; }
        public IAppServices Session { get; set; }
        public bool EditJob { get; set; }
        /// <summary>
        /// Initialise sets this to the starting TypeIndex, so it holds the type position that was
        /// in force before the user changed it.
        /// </summary>
        public int LastTypeIndex { get; set; }
        public bool TypeOverride { get; set; }

        private readonly IStockItemAvailabilityHelper availabilityHelper;

        /// <summary>
        /// True only after AdvancedAvailabilityCheck has returned Available by a path that sets the
        /// flag. Each run first resets it to false.
        /// </summary>
        public bool IsStockChecked => jobItemViewModel.OverrideStockCheck;

        /// <summary>
        /// Throws ArgumentNullException for a null session, view model, type factory, test trigger
        /// or availability helper. The manual status factory is stored without that check.
        /// </summary>
        public JobItemController(IAppServices session,
            JobItemViewModel viewModel,
            ISpinnerItemsFactory<JobTypeSystemOptionValues> jobItemTypesFactory,
            Action<string> testSearchTrigger,
            WorksOrder.StatusEnum headerStatus,
            ISpinnerItemsFactory<ManualStatusEnum> jobItemManualStatusFactory,
            IStockItemAvailabilityHelper availabilityHelper,
            bool editJob = false)
        {
            intentViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            this.jobItemTypesFactory = jobItemTypesFactory ?? throw new ArgumentNullException(nameof(jobItemTypesFactory));
            this.testSearchTrigger = testSearchTrigger ?? throw new ArgumentNullException(nameof(testSearchTrigger));
            testSearchHelper = new TestSearchHelper(session);
            Session = session ?? throw new ArgumentNullException(nameof(session));
            HeaderStatus = headerStatus;
            this.jobItemManualStatusFactory = jobItemManualStatusFactory;
            EditJob = editJob;
            this.availabilityHelper = availabilityHelper ?? throw new ArgumentNullException(nameof(availabilityHelper));
        }

        public void Initialise()
        {
            // ToList materialises the saved rows, so their Data is still in memory after
            // DeleteCollection removes them from the database.
            var presentSavedCont =
                Session.DBApp.GetTable<SerializedController>()
                    .Where(a => a.Tag == "JobItemController")
                    .ToList();

            // Every saved snapshot is deleted on each load, so a snapshot is restored at most
            // once. OnActivityPause has to write it again before the next load.
            Session.DBApp.DeleteCollection(presentSavedCont);

            // A snapshot is used only when exactly one row exists. With zero rows, or with two or
            // more, the result is null and the intent view model is used.
            var jobItem = presentSavedCont.Count == 1 ? JsonConvert.DeserializeObject<JobItemViewModel>(presentSavedCont.Single().Data) : null;

            jobItemViewModel = jobItem ?? intentViewModel;

            // The model must be assigned before this point, because PopulateServiceTypes and the
            // index lookups below read it.
            var options = GetJobTypeOptions();

            JobItemTypes = jobItemTypesFactory.GetSpinnerItems(options);

            PopulateServiceTypes();

            // SingleOrDefault throws if two spinner entries share the type id. With no match, the
            // index looked up is that of null, which is -1 in a list holding no null entry.
            var selectedItem = JobItemTypes.SingleOrDefault(a => a.DatabaseId == (int)jobItemViewModel.JobItemType);
            TypeIndex = JobItemTypes.IndexOf(selectedItem);
            LastTypeIndex = TypeIndex;

            var serviceTypeItem = ServiceTypes.SingleOrDefault(a => a.Code == jobItemViewModel.ServiceTypeCode);
            ServiceTypeIndex = ServiceTypes.IndexOf(serviceTypeItem);

            // The current manual status is passed to the factory, and the list it returns is then
            // searched for that same status to set the index.
            ManualStatuses = jobItemManualStatusFactory.GetSpinnerItems(jobItemViewModel.ManualStatus);
            var manualStatusItem = ManualStatuses.SingleOrDefault(a => a.DatabaseId == (int)jobItemViewModel.ManualStatus);
            ManualStatusIndex = ManualStatuses.IndexOf(manualStatusItem);

            // Charge codes are loaded before the lookup, because ChargeCodesIndex is an index into
            // the list this call rebuilds.
            GetChargeCodes();
            var chargeCodeItem = ChargeCodes.SingleOrDefault(a => a.Code == jobItemViewModel.ChargeCode);
            ChargeCodesIndex = ChargeCodes.IndexOf(chargeCodeItem);

            ItemDetails = jobItemViewModel.ItemDetails;

            JobHeaderType = jobItemViewModel.HeaderType;
            JobItemMemo = jobItemViewModel.Memo;
            Tests = jobItemViewModel.Tests;
            JobItemParts = jobItemViewModel.Parts;
            FinalInspectionTestCode = jobItemViewModel.FinalInspectionTestCode;
            FinalInspectionTestName = jobItemViewModel.FinalInspectionTestName;
            // The two visibility flags are always opposites and are driven only by whether a final
            // inspection test code is present.
            FinalInspectionVisible = !string.IsNullOrWhiteSpace(FinalInspectionTestCode);
            FinalInspectionNotVisible = string.IsNullOrWhiteSpace(FinalInspectionTestCode);
            // Copies the model's current stock check flag to the bound property.
            // AdvancedAvailabilityCheck later changes the model's flag directly.
            OverrideStockCheck = jobItemViewModel.OverrideStockCheck;
            Unique = jobItemViewModel.Unique;
        }

        /// <summary>
        /// Resets ChargeCodes to an empty list first. Being offline, getting a null or failed
        /// transaction, or getting a blank payload all leave the list empty, and the index lookup
        /// in Initialise then gives -1.
        /// </summary>
        public void GetChargeCodes()
        {
            ChargeCodes = new List<ChargeCode>();

            if (!Session.Online)
                return;

            var result = Session.ExecuteTransaction<string>(TransactionType.ChargeCodes, string.Empty);

            if (result == null || !result.Success || string.IsNullOrWhiteSpace(result.DataString))
                return;

            ChargeCodes = JsonConvert.DeserializeObject<List<ChargeCode>>(result.DataString);

            // A blank entry is put at position 0 so that an item with an empty charge code selects
            // index 0. For example, a server list of A and B becomes blank, A, B, and code B maps
            // to index 2.
            ChargeCodes.Insert(0, new ChargeCode { Code = string.Empty, Description = string.Empty });

        }

        /// <summary>
        /// Searches on the current TestCode property, so callers set TestCode first, as
        /// UpdateServicePicked does.
        /// </summary>
        public TestCodeSearchResult SearchForTest()
        {
            var test = TestCode;

            var details = testSearchHelper.Search(test);

            // Only an unambiguous single match is returned directly.
            if (details.Count == 1)
            {
                return details[0];
            }

            // With no match or several matches, the search is handed to the caller-supplied
            // trigger and null is returned, so callers must handle a null result.
            testSearchTrigger.Invoke(test);

            return null;
        }

        /// <summary>
        /// A test counts as a duplicate if it is already in the test list or if it is the final
        /// inspection test. This stops the final inspection code from also being added as an
        /// ordinary test.
        /// </summary>
        public bool IsTestDuplicate(TestCodeSearchResult test)
        {
            return jobItemViewModel.Tests.Any(a => a.TestCode == test.Code) || jobItemViewModel.FinalInspectionTestCode == test.Code;
        }

        /// <summary>
        /// Duplicates are dropped silently. Only the code and title are copied from the search
        /// result.
        /// </summary>
        public void AddTest(TestCodeSearchResult newTest)
        {
            if (IsTestDuplicate(newTest))
                return;

            var test = new JobItemViewModel.TestDetails
            {
                TestCode = newTest.Code,
                Title = newTest.Title
            };

            jobItemViewModel.Tests.Add(test);
        }

        /// <summary>
        /// Produces the same JSON that OnActivityPause stores, so the result can be passed on and
        /// deserialised back into a JobItemViewModel.
        /// </summary>
        public string GetViewModelString()
        {
            return JsonConvert.SerializeObject(jobItemViewModel);
        }

        /// <summary>
        /// When offline, both flags are false whatever the user and system options say, so offline
        /// the Other type is not blocked and supplier recall is not offered.
        /// </summary>
        private JobTypeSystemOptionValues GetJobTypeOptions()
        {
            return new JobTypeSystemOptionValues
            {
                BlockOther = Session.Online && Session.ElsaRaUserOptionsCorporate.CannotAddJobTypeOther,
                AllowSupplierRecall = Session.Online && Session.SystemOptions.SupplierRecallFunctionality,
            };
        }

        private void PopulateServiceTypes()
        {
            var helper = new ServiceTypeSearchHelper(Session);

            // With alternate service types on, the list is specific to the item number. Otherwise
            // an empty item number asks for the general list.
            if (Session.SystemOptions.AlternateServiceTypes)
            {
                ServiceTypes = helper.GetServiceTypes(jobItemViewModel.ItemNumber);
            }
            else
            {
                ServiceTypes = helper.GetServiceTypes(string.Empty);
            }
        }

        /// <summary>
        /// The position is an index into ServiceTypes. It is stored before the lookup, so the
        /// selection updates even when the chosen type carries no test code.
        /// </summary>
        public void UpdateServicePicked(int position)
        {
            ServiceTypeIndex = position;

            var serviceType = ServiceTypes[position];

            // A service type without a test code leaves the existing tests untouched.
            if (string.IsNullOrWhiteSpace(serviceType.TestCode))
                return;

            // Picking a service type that has a test replaces the current tests instead of adding
            // to them.
            Tests.Clear();

            // SearchForTest reads TestCode, so the service type's code is placed there for the
            // search and cleared afterwards.
            TestCode = serviceType.TestCode;

            var result = SearchForTest();

            if (result != null)
            {
                AddTest(result);
            }

            // Cleared in every case, including when the search found nothing and the trigger was
            // invoked, so the entry field does not keep the service type's code.
            TestCode = string.Empty;
        }

        /// <summary>
        /// Removes the first saved snapshot so that the next Initialise falls back to the intent
        /// view model.
        /// </summary>
        public void Reset()
        {
            var removeFromDb =
                Session.DBApp.GetTable<SerializedController>()
                    .Where(a => a.Tag == "JobItemController")
                    .FirstOrDefault();

            Session.DBApp.Delete(removeFromDb);
        }

        /// <summary>
        /// Saves the whole view model as JSON under the tag that Initialise reads, so the edit
        /// survives the screen being paused and rebuilt.
        /// </summary>
        public void OnActivityPause()
        {
            var vmJson = JsonConvert.SerializeObject(jobItemViewModel);

            //Store off the current info
            var thisSerializedController = new SerializedController
            {
                Tag = "JobItemController",
                Data = vmJson
            };

            Session.DBApp.FlushSingleByFilter(thisSerializedController, a => a.Tag == "JobItemController");
        }

        /// <summary>
        /// Only a quantity of exactly zero is rejected; other values pass this check. If the
        /// quantity is 0 and the type is Unknown, InvalidJobItemQuantity is returned because that
        /// check comes first.
        /// </summary>
        public IsItemValidEnum IsJobItemValid()
        {
            if (jobItemViewModel.Quantity == 0)
            {
                return IsItemValidEnum.InvalidJobItemQuantity;
            }

            if (jobItemViewModel.JobItemType == TypeEnum.Unknown)
            {
                return IsItemValidEnum.InvalidJobItemType;
            }

            // A direct allocation item must carry at least one part. Other types may have none.
            if (GetJobItemType() == TypeEnum.DirectAllocation && !JobItemParts.Any())
            {
                return IsItemValidEnum.DirectAllocationMustHaveParts;
            }

            return IsItemValidEnum.Success;
        }
        
        public void RemoveTest(JobItemViewModel.TestDetails testToRemove)
        {
            jobItemViewModel.Tests.Remove(testToRemove);
        }

        /// <summary>
        /// Removes the part from the model and also deletes any matching local row by Id, so a
        /// later LoadParts cannot bring it back. SingleOrDefault throws if two rows share that Id.
        /// </summary>
        public void RemovePart(JobWizardFormStateAllocation partToRemove)
        {
            jobItemViewModel.Parts.Remove(partToRemove);

            var deviceSideMissed = Session.DBApp.GetTable<JobWizardFormStateAllocation>().SingleOrDefault(a => a.Id == partToRemove.Id);

            if (deviceSideMissed != null)
                Session.DBApp.Delete(deviceSideMissed);

        }

        public void LoadParts()
        {
            // LoadAll reads every stored allocation, and the rows for this job item are then
            // picked out in memory by parent record id.
            var dbWsjAllocations =
              Session.DBApp.LoadAll<JobWizardFormStateAllocation>().Where(a => a.ParentRecId == JobItemRecId()).ToList();

            foreach (var dbWsjAllocation in dbWsjAllocations)
            {
                JobItemParts.Add(dbWsjAllocation);
            }

            // The loaded rows are deleted once they are copied into the list, which moves them
            // rather than copies them. A second call finds nothing and adds no duplicates.
            Session.DBApp.DeleteCollection(dbWsjAllocations);
        }

        /// <summary>
        /// Looks up default parts for the item's subgroup, job type and service type, then appends
        /// each one to JobItemParts. Existing parts are not compared, so each call appends the full
        /// set again.
        /// </summary>
        public void GetDefaultParts()
        {
            var wsjDefaultAllocsHelper = new WsjDefaultAllocationsHelper(Session);

            var defaultParts = wsjDefaultAllocsHelper.Search(jobItemViewModel.SubGroupCode, GetJobItemType(), jobItemViewModel.ServiceTypeCode);

            foreach (var part in defaultParts)
            {
                // Default parts are created read-only, not yet issued, with Issue status and the
                // New status text. They are linked to this job item's record id and fall back to
                // the session depot when the part has none.
                var newWS = new JobWizardFormStateAllocation
                {
                    RecId = part.InspRECID,
                    AllocStatus = WorksOrderAllocation.StatusEnum.Issue,
                    AllocationType = part.Type,
                    Depot = part.Depot ?? Session.Depot,
                    Issued = false,
                    ItemNo = part.ItemNo,
                    ItemDesc = part.Description,
                    ParentRecId = jobItemViewModel.JobItemRecId,
                    Quantity = part.Qty,
                    ReadOnly = true,
                    Status = Strings.New
                };

                JobItemParts.Add(newWS);
            }
        }

        public bool GetUserOptionCannotComplete()
        {
            return Session.ElsaRaUserOptionsCorporate.CannotCompleteWorkshop;
        }

        public bool ShowChargeCode()
        {
            return Session.MobileSystemOptions.WorkshopChargeCodes;
        }

        public TypeEnum GetJobItemType()
        {
            return jobItemViewModel.JobItemType;
        }

        public string GetServiceType()
        {
            return jobItemViewModel.ServiceTypeCode;
        }

        public string JobItemRecId()
        {
            return jobItemViewModel.JobItemRecId;
        }

        public string JobItemNumber()
        {
            return jobItemViewModel.ItemNumber;
        }

        public bool AdvancedItemAvailabilityChecking => Session.MobileSystemOptions.AdvancedAvailabilityChecksWSJ;

        /// <summary>
        /// Manual status may be edited unless the works order header is hired, allocated out,
        /// issued, soft closed or hard closed.
        /// </summary>
        public bool EnableManualStatus()
        {
            switch (HeaderStatus)
            {
                case WorksOrder.StatusEnum.Hired:
                case WorksOrder.StatusEnum.AllocatedOut:
                case WorksOrder.StatusEnum.Issued:
                case WorksOrder.StatusEnum.SoftClosed:
                case WorksOrder.StatusEnum.HardClosed:
                    return false;
                default:
                    return true;
            }
        }

        public void RemoveFinalInspection()
        {
            //Set the vm too so it doesn't flash back up on load up
            jobItemViewModel.FinalInspectionTestCode = string.Empty;
            jobItemViewModel.FinalInspectionTestName = string.Empty;
            FinalInspectionTestCode = string.Empty;
            FinalInspectionTestName = string.Empty;
            FinalInspectionNotVisible = true;
            FinalInspectionVisible = false;
        }

        /// <summary>
        /// The checks apply only to certain pairs of header type and job type. Any other pair, and
        /// any path that falls through without a verdict, ends at the bottom with Available.
        /// Online, that final return also sets OverrideStockCheck; offline it stays false.
        /// </summary>
        public AdvancedAvailabilityCheckEnum AdvancedAvailabilityCheck(bool depotOverride, bool fromSave = false)
        {
            // Just in case we leave this function early this is set to status of NO
            jobItemViewModel.OverrideStockCheck = false;

            // This set and alreadyOnSite_StkDirAllocs hold the same two types, as do stkRepJobType
            // and directAlloc_StkRepJobType. Each is checked against the header type to mark the
            // direct allocation pairs.
            decimal[] directAllocs_StkRep = new decimal[]
            {
                (decimal) TypeEnum.OnRepair,
                (decimal) TypeEnum.AlreadyOnSiteRepair
            };

            decimal[] stkRepJobType = new decimal[]
            {
                (decimal) TypeEnum.ZeroPriceJobItem,
                (decimal) TypeEnum.OnHire,
                (decimal) TypeEnum.OnHireNoCost
            };

            // The job types that trigger checking on a stock repair header. A repair or
            // maintenance header instead uses the three types in stkRepJobType.
            decimal[] repairMaintJobTypes = new decimal[]
            {
                (decimal) TypeEnum.ZeroPriceJobItem,
                (decimal) TypeEnum.OnHireNoCost,
                (decimal) TypeEnum.SupplierRecall,
                (decimal) TypeEnum.SupplierRecallNoCost,
                (decimal) TypeEnum.OnRepair,
                (decimal) TypeEnum.NonHireableAssets,
                (decimal) TypeEnum.InternalMaintenance,
                (decimal) TypeEnum.OnMaintenance,
                (decimal) TypeEnum.StoreDecomission,
                (decimal) TypeEnum.WarrantyClaim,
                (decimal) TypeEnum.Clean,
                (decimal) TypeEnum.ColdRepair,
                (decimal) TypeEnum.Repair,
                (decimal) TypeEnum.AlreadyOnSiteRepair,
                (decimal) TypeEnum.Blank,
                (decimal) TypeEnum.Other
            };

            decimal[] alreadyOnSite_StkDirAllocs = new decimal[]
            {
                (decimal) TypeEnum.OnRepair,
                (decimal) TypeEnum.AlreadyOnSiteRepair,
            };

            decimal[] directAlloc_StkRepJobType = new decimal[]
            {
                (decimal) TypeEnum.ZeroPriceJobItem,
                (decimal) TypeEnum.OnHire,
                (decimal) TypeEnum.OnHireNoCost,
            };

            // Gate for all checking. It passes, for example, a stock repair header with type
            // Clean, or a repair or maintenance header with type OnHire. A repair or maintenance
            // header with type Repair skips straight to Available.
            if (((jobItemViewModel.HeaderType == WorksOrder.TypeEnum.StockRepair) &&
                 (repairMaintJobTypes.Any(x => x == (decimal) jobItemViewModel.JobItemType)))
                || ((jobItemViewModel.HeaderType == WorksOrder.TypeEnum.RepairOrMaintenance) &&
                    (stkRepJobType.Any(y => y == (decimal) jobItemViewModel.JobItemType))))
            {
                // The depot comparison runs only before the user has agreed to override. A rerun
                // with depotOverride true skips it.
                if (!depotOverride)
                {
                    // An item whose current depot is blank is not treated as being in another
                    // depot, so it bypasses this question.
                    if (!string.IsNullOrWhiteSpace(jobItemViewModel.CurrDepot) &&
                        jobItemViewModel.CurrDepot != Session.Depot)
                    {
                        // An item flagged as exempt (ShortageChkExempt equal to 1, with the system
                        // option on) is not stopped for being in another depot and goes on to the
                        // stock check below.
                        if (!((jobItemViewModel.ShortageChkExempt == 1) &&
                              (Session.SystemOptions.ShortageChkExempt)))
                        {
                            // && binds tighter than ||, so this reads as two header and type
                            // pairs. For a repair or maintenance header the gate already limited
                            // the type to these three, so that header always gets the question
                            // rather than the warning.
                            if ((jobItemViewModel.HeaderType == WorksOrder.TypeEnum.StockRepair &&
                                 directAllocs_StkRep.Any(x => x == (decimal) jobItemViewModel.JobItemType)) ||
                                jobItemViewModel.HeaderType == WorksOrder.TypeEnum.RepairOrMaintenance &&
                                directAlloc_StkRepJobType.Any(y => y == (decimal) jobItemViewModel.JobItemType))
                            {
                                // FromSave lets the handler of the answer know whether the check
                                // was started by a save.
                                var args = new ItemOtherDepotContinueQuestionEventArgs
                                {
                                    Title = Strings.AddItem,
                                    Message = string.Format(Strings.ItemInOtherDepotProceed, jobItemViewModel.ItemNumber),
                                    FromSave = fromSave
                                };

                                RaiseShowItemOtherDepotQuestion(args);

                                return AdvancedAvailabilityCheckEnum.DepotQuestion;
                            }
                            else
                            {
                                // A stock repair item of a type outside the direct allocation
                                // pair, held in another depot, is refused outright without a
                                // question.
                                var msg = string.Format(Strings.ItemNotInCurrentDepot, jobItemViewModel.ItemNumber);

                                RaiseShowMessage(new ShowMessageEventArgs(
                                    ShowMessageEventArgsBase.MessageType.Warning, Strings.AddItem,
                                    msg));

                                return AdvancedAvailabilityCheckEnum.NotAvailable;
                            }
                        }
                    }
                }

                // The stock lookup runs for an override, for an item in the session's depot, or
                // for an exempt item. An item with a blank depot that is not exempt and not
                // overridden matches none of these and ends as Available.
                if ((depotOverride) ||
                    ((!string.IsNullOrWhiteSpace(jobItemViewModel.CurrDepot) &&
                      jobItemViewModel.CurrDepot == Session.Depot) ||
                     ((jobItemViewModel.ShortageChkExempt == 1) && (Session.SystemOptions.ShortageChkExempt))))
                {
                    // Offline there is no stock lookup, and the method returns Available with
                    // OverrideStockCheck left false.
                    if (Session.Online)
                    {
                        // This covers an exempt item held in another depot, which is treated as
                        // overridden. The helper call below passes the override on to the stock
                        // check.
                        if ((!depotOverride) &&
                            (!string.IsNullOrWhiteSpace(jobItemViewModel.CurrDepot)) &&
                            (jobItemViewModel.CurrDepot != Session.Depot) &&
                            ((jobItemViewModel.ShortageChkExempt == 1) && (Session.SystemOptions.ShortageChkExempt)))
                        {
                            depotOverride = true;
                        }

                        // The item is checked as non-hire and not yet allocated, for a workshop
                        // job with advanced checking. The quantity is converted to double, and
                        // both dates are the current time.
                        var result = availabilityHelper.CheckStockAvailability(jobItemViewModel.ItemNumber,
                            jobItemViewModel.Quantity.ConvertToDouble(),
                            DateTime.Now,
                            DateTime.Now,
                            string.Empty,
                            itemIsHire: false,
                            itemIsAllocated: false,
                            depotOverride: depotOverride,
                            fromServiceRepair: false,
                            loading: false,
                            fromWorkshopJob: true,
                            wsjAdvancedItemAvailabilityChecking: true,
                            worksOrderType: jobItemViewModel.HeaderType);

                        // A null result skips every check and falls through to the final
                        // Available.
                        if (result != null)
                        {
                            // Any result code other than 1 goes through the failure cases below.
                            // Each case raises ShowCheckStockMessage with shortage override off
                            // and returns NotAvailable, and the first case that matches wins.
                            if (result.CheckStockResult != 1)
                            {
                                if (result.CheckStockResultEnum ==
                                    CheckStockEnums.CheckStockResult.StockItemNotFound)
                                {
                                    RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage
                                        .StockItemNotFound,
                                        false,
                                        jobItemViewModel.ItemNumber, result.StockStatusString,
                                        result.StockVStatusString, fromSave);
                                    return AdvancedAvailabilityCheckEnum.NotAvailable;
                                }

                                if (result.CheckStockResultEnum ==
                                    CheckStockEnums.CheckStockResult.UniqueAndQtyMoreThanOneOrZero)
                                {
                                    RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage
                                        .UniqueAndQtyMoreThanOneOrZero,
                                        false,
                                        jobItemViewModel.ItemNumber, result.StockStatusString,
                                        result.StockVStatusString, fromSave);
                                    return AdvancedAvailabilityCheckEnum.NotAvailable;
                                }

                                if (result.CheckStockResultEnum ==
                                    CheckStockEnums.CheckStockResult.NonUniqueAndQtyIsZero)
                                {
                                    RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage
                                            .NonUniqueAndQtyIsZero,
                                        false,
                                        jobItemViewModel.ItemNumber, result.StockStatusString,
                                        result.StockVStatusString, fromSave);
                                    return AdvancedAvailabilityCheckEnum.NotAvailable;
                                }

                                // For a unique item, this failure is reported only when the item
                                // is not available for on-site service repair. Otherwise the
                                // on-site checks further down handle it.
                                if (result.CheckStockResultEnum ==
                                    CheckStockEnums.CheckStockResult.UniqueItemMustBeInUsersDepot &&
                                    !result.ItemAvailableForOnSiteServRep)
                                {
                                    RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage
                                        .UniqueItemMustBeInUsersDepot,
                                        false,
                                        jobItemViewModel.ItemNumber, result.StockStatusString,
                                        result.StockVStatusString, fromSave);
                                    return AdvancedAvailabilityCheckEnum.NotAvailable;
                                }

                                if (result.CheckStockResultEnum ==
                                    CheckStockEnums.CheckStockResult
                                        .ItemNotInCurrentLoggedInDepot)
                                {
                                    RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage
                                        .ItemNotInCurrentLoggedInDepot,
                                        false,
                                        jobItemViewModel.ItemNumber, result.StockStatusString,
                                        result.StockVStatusString, fromSave);
                                    return AdvancedAvailabilityCheckEnum.NotAvailable;
                                }

                                // Shortage results are reported here only for non-unique items. A
                                // unique item with a shortage falls to the on-site checks and then
                                // to the general StockShortage message.
                                if (!jobItemViewModel.Unique)
                                {
                                    if (result.CheckStockResultEnum ==
                                        CheckStockEnums.CheckStockResult
                                            .InsufficientStockNoSubstituteItemsAvailable ||
                                        result.CheckStockResultEnum ==
                                        CheckStockEnums.CheckStockResult.InsufficientStockQtyAvailableAndQtyNeeded ||
                                        result.CheckStockResultEnum == CheckStockEnums.CheckStockResult.InsufficientStock
                                    )
                                    {
                                        RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage
                                            .InsufficientStock,
                                            false,
                                            jobItemViewModel.ItemNumber, result.StockStatusString,
                                            result.StockVStatusString, fromSave);
                                        return AdvancedAvailabilityCheckEnum.NotAvailable;
                                    }
                                }

                                if (!result.ItemAvailableForOnSiteServRep)
                                {
                                    if ((jobItemViewModel.HeaderType == WorksOrder.TypeEnum.StockRepair &&
                                         alreadyOnSite_StkDirAllocs.Any(x =>
                                             x == (decimal) jobItemViewModel.JobItemType)) ||
                                        jobItemViewModel.HeaderType == WorksOrder.TypeEnum.RepairOrMaintenance &&
                                        directAlloc_StkRepJobType.Any(y =>
                                            y == (decimal) jobItemViewModel.JobItemType))
                                    {
                                        RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage
                                            .ItemNotOnHireNoOnSite,
                                            false,
                                            jobItemViewModel.ItemNumber, result.StockStatusString,
                                            result.StockVStatusString, fromSave);
                                        return AdvancedAvailabilityCheckEnum.NotAvailable;
                                    }
                                }

                                // An item available on site for a direct allocation pair is
                                // accepted even though the stock result failed, and the acceptance
                                // is recorded in OverrideStockCheck.
                                if (result.ItemAvailableForOnSiteServRep)
                                {
                                    if ((jobItemViewModel.HeaderType == WorksOrder.TypeEnum.StockRepair
                                         &&
                                         alreadyOnSite_StkDirAllocs.Any(x =>
                                             x == (decimal) jobItemViewModel.JobItemType)) ||
                                        jobItemViewModel.HeaderType == WorksOrder.TypeEnum.RepairOrMaintenance &&
                                        directAlloc_StkRepJobType.Any(y =>
                                            y == (decimal) jobItemViewModel.JobItemType))
                                    {
                                        jobItemViewModel.OverrideStockCheck = true;
                                        return AdvancedAvailabilityCheckEnum.Available;
                                    }
                                }

                                // Any other failed result, such as a unique item short of stock
                                // outside the direct allocation pairs, is reported as a general
                                // stock shortage.
                                RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage.StockShortage,
                                    false,
                                    jobItemViewModel.ItemNumber, result.StockStatusString,
                                    result.StockVStatusString, fromSave);
                                return AdvancedAvailabilityCheckEnum.NotAvailable;
                            }

                            // On a successful result, only exempt or non-unique items may be
                            // accepted here through on-site availability. A unique, non-exempt
                            // stock repair item of type OnRepair goes on to the next test and is
                            // refused even when it is available on site.
                            if (((jobItemViewModel.ShortageChkExempt == 1) &&
                                 (Session.SystemOptions.ShortageChkExempt)) ||
                                (!jobItemViewModel.Unique))
                            {
                                if (result.ItemAvailableForOnSiteServRep)
                                {
                                    if ((jobItemViewModel.HeaderType == WorksOrder.TypeEnum.StockRepair &&
                                         alreadyOnSite_StkDirAllocs.Any(x =>
                                             x == (decimal) jobItemViewModel.JobItemType)) ||
                                        jobItemViewModel.HeaderType == WorksOrder.TypeEnum.RepairOrMaintenance &&
                                        directAlloc_StkRepJobType.Any(y =>
                                            y == (decimal) jobItemViewModel.JobItemType))
                                    {
                                        jobItemViewModel.OverrideStockCheck = true;
                                        return AdvancedAvailabilityCheckEnum.Available;
                                    }
                                }
                            }

                            // A successful result for a direct allocation pair that was not
                            // accepted above is refused. Any other successful result falls through
                            // to the final Available with OverrideStockCheck set.
                            if ((jobItemViewModel.HeaderType == WorksOrder.TypeEnum.StockRepair &&
                                 alreadyOnSite_StkDirAllocs.Any(x =>
                                     x == (decimal) jobItemViewModel.JobItemType)) ||
                                jobItemViewModel.HeaderType == WorksOrder.TypeEnum.RepairOrMaintenance &&
                                directAlloc_StkRepJobType.Any(y =>
                                    y == (decimal) jobItemViewModel.JobItemType))
                            {
                                RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage
                                    .ItemNotOnHireNoOnSite,
                                    false,
                                    jobItemViewModel.ItemNumber, result.StockStatusString,
                                    result.StockVStatusString, fromSave);
                                return AdvancedAvailabilityCheckEnum.NotAvailable;
                            }
                        }
                    }
                }
            }

            // Reached when a pair is not checked, when the depot is blank, when the result is
            // null, or when a successful result is not refused. Only online runs mark the stock as
            // checked.
            if (Session.Online)
            {
                jobItemViewModel.OverrideStockCheck = true;
            }

            return AdvancedAvailabilityCheckEnum.Available;
        }

        public void RaiseShowItemOtherDepotQuestion(ItemOtherDepotContinueQuestionEventArgs args)
        {
            ShowItemOtherDepotQuestion?.Invoke(this, args);
        }

        protected void RaiseShowMessage(ShowMessageEventArgs args)
        {
            ShowMessage?.Invoke(this, args);
        }

        /// <summary>
        /// Packs the message kind, the shortage override permission, the item number and both
        /// status strings into one ValidationErrorEventArgs. Nothing is raised if no handler is
        /// attached.
        /// </summary>
        protected void RaiseCheckStockMessage(ValidationErrorEventArgs.ValidationErrorMessage errorMessage,
            bool allowShortageOverride,
            string itemNo, string statusString, string vStatusString, bool fromSave = false)
        {
            ShowCheckStockMessage?.Invoke(this, new ValidationErrorEventArgs
            {
                MessageEnum = errorMessage,
                AllowShortageOverride = allowShortageOverride,
                ItemNo = itemNo,
                StatusString = statusString,
                VStatusString = vStatusString,
                FromSave = fromSave
            });
        }

        /// <summary>
        /// Carries the user's depot override choice to the handler that reruns the type index
        /// change.
        /// </summary>
        public class ProcessTypeIndexChangeEventArgs
        {
            public bool DepotOverride { get; set; }
        }

        /// <summary>
        /// A handler must be attached before calling, because the event is invoked directly and
        /// invoking a null delegate throws NullReferenceException.
        /// </summary>
        public void RaiseRunProcessTypeIndexChange(bool depotOverride)
        {
            ProcessTypeIndexChange.Invoke(this, new ProcessTypeIndexChangeEventArgs
            {
                DepotOverride = depotOverride
            });
        }

        /// <summary>
        /// Carries the user's depot override choice to the handler that reruns the save.
        /// </summary>
        public class ReRunSaveEventArgs
        {
            public bool DepotOverride { get; set; }
        }

        /// <summary>
        /// As with RaiseRunProcessTypeIndexChange, a handler must be attached first or the direct
        /// invoke throws NullReferenceException.
        /// </summary>
        public void RaiseReRunSave(bool depotOverride)
        {
            ReRunSave.Invoke(this, new ReRunSaveEventArgs { DepotOverride = depotOverride });
        }
    }
}
