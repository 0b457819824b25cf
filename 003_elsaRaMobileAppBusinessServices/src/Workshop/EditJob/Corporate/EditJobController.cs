/*
 * Edits an existing corporate workshop job using the job creation controller's fields and view
 * model. InitialiseViewModel loads a job through the workshop helper and trims the status list
 * according to the job's state and the options. It then copies the header, items, final
 * inspections and documents into controller state and keeps the job number in tempJobNo.
 * SaveInternally later uses tempJobNo to rewrite the header, documents, items, tests and final
 * inspections. RemoveItem only changes in-memory lists, so removed items are deleted from storage
 * when the job is saved.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobCreation;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;
using System;
using System.Linq;
using static elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Corporate.JobCreation.JobCreationControllerBindingBase;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.EditJob.Corporate
{
    public class EditJobController : JobCreationController
    {
        protected readonly IWorkshopHelper workshopHelper;

        public EditJobController(IAppServices session, ISpinnerItemsFactory<WorksOrderItem.TypeEnum> typeListFactory,
                                 ISpinnerItemsFactory statusListFactory, Action<string> accountSearchTrigger,
                                 Action<string> jobManagerSearchTrigger, Action<string> contractNumberSearchTrigger, IWorkshopHelper workshopHelper) :
            base(session, typeListFactory, statusListFactory, accountSearchTrigger, jobManagerSearchTrigger, contractNumberSearchTrigger)
        {
            // The helper is required because InitialiseViewModel fetches the job through it.
            this.workshopHelper = workshopHelper ?? throw new ArgumentNullException(nameof(workshopHelper));
        }

        /// <summary>
        /// Takes the status list straight from the factory, with no filtering at this stage;
        /// InitialiseViewModel trims it later.
        /// </summary>
        protected override void GetSpinnerItems(ISpinnerItemsFactory statusListFactory)
        {
            Statuses = statusListFactory.GetSpinnerItems();
        }

        public void InitialiseViewModel(string jobNo)
        {
            var thisJob = workshopHelper.GetJob(jobNo, false, false);
            if (thisJob is null)
            {
                throw new ArgumentNullException("could not find job " + jobNo);
            }

            // For jobs whose status is at or below WSAllocationsIssued in enum order, only six
            // statuses are kept.
            if (ShowExtraWSJStatuses && thisJob.Status <= WorksOrder.StatusEnum.WSAllocationsIssued)
            {
                var statuesToRemove = Statuses.Where(a => a.DatabaseId != (decimal)WorksOrder.StatusEnum.Estimate
                                                          && a.DatabaseId != (decimal)WorksOrder.StatusEnum.Quote
                                                          && a.DatabaseId != (decimal)WorksOrder.StatusEnum.JobOpen
                                                          && a.DatabaseId != (decimal)WorksOrder.StatusEnum.WorksOrderOpen
                                                          && a.DatabaseId != (decimal)WorksOrder.StatusEnum.WorksOrderComplete
                                                          && a.DatabaseId != (decimal)WorksOrder.StatusEnum.WSAllocationsIssued);
                // Removes count entries starting at index 6, so the six kept statuses must occupy
                // indexes 0 to 5. Example: with 10 statuses, count is 4 and indexes 6 to 9 go.
                Statuses.RemoveRange(6, statuesToRemove.Count());
            }
            else if (thisJob.Status == WorksOrder.StatusEnum.Estimate)
            {
                var statuesToRemove = Statuses.Where(a => a.DatabaseId != (decimal)WorksOrder.StatusEnum.Estimate
                                                          && a.DatabaseId != (decimal)WorksOrder.StatusEnum.Quote);
                // Likewise assumes Estimate and Quote occupy indexes 0 and 1.
                Statuses.RemoveRange(2, statuesToRemove.Count());
            }

            if ((DoNotShowEstimate && thisJob.Status != WorksOrder.StatusEnum.Estimate && thisJob.Status <= WorksOrder.StatusEnum.WSAllocationsIssued) ||
                (ShowExtraWSJStatuses && (AreAllocationsIssued(thisJob.Items) || thisJob.HasCashTran || thisJob.HasPOPAllocations)))
            {
                // Drops the first remaining entry, which the trimming above assumes is Estimate.
                Statuses.RemoveRange(0, 1);
            }

            AccountCode = thisJob.Acct ?? string.Empty;
            AccountName = thisJob.AcctName ?? string.Empty;
            JobManagerCode = thisJob.Manager ?? string.Empty;
            JobManagerName = thisJob.ManagerName ?? string.Empty;
            // The completion date is loaded from the job.
            EstimatedCompletionDate = thisJob.EstCompDate;
            // SaveInternally uses this job number as the key for the header, documents, items and
            // tests.
            tempJobNo = thisJob.JobNo;
            // Brokered jobs take their contract number from BrkContNo; all other types use ContNo.
            ContractNumber = thisJob.Type == WorksOrder.TypeEnum.Brokered ? thisJob.BrkContNo ?? string.Empty : thisJob.ContNo ?? string.Empty;
            ShortDesc = thisJob.ShortDesc ?? string.Empty;

            viewModel.Jobdate = thisJob.JobDate;
            viewModel.RecId = thisJob.InspRECID;
            viewModel.Status = thisJob.Status;
            viewModel.OriginalStatus = viewModel.Status;
            // If the job's status was trimmed out of the list, statusItem is null and StatusIndex
            // becomes -1; duplicate DatabaseIds would make SingleOrDefault throw.
            var statusItem = Statuses.SingleOrDefault(a => a.DatabaseId == (decimal)viewModel.Status);
            StatusIndex = Statuses.IndexOf(statusItem);

            viewModel.Type = thisJob.Type;
            viewModel.JobTime = thisJob.JobTime;
            var typeItem = JobTypes.SingleOrDefault(a => a.DatabaseId == (decimal)viewModel.Type);
            TypeIndex = JobTypes.IndexOf(typeItem);

            // JobItems receives the same item objects, so the final inspection details set below
            // also appear in JobItems.
            foreach (WorksOrderItem item in thisJob.Items)
            {
                JobItems.Add(item);
            }

            foreach (var finalInspection in thisJob.WorksOrderFinalInspections)
            {
                // An inspection whose JobItemRecid matches no item is skipped.
                var relevantJobItem = thisJob.Items.Where(a => a.InspRECID == finalInspection.JobItemRecid).FirstOrDefault();

                if (relevantJobItem != null)
                {
                    relevantJobItem.FinalInspectionJobItemTestRecid = finalInspection.JobItemTestsRecid;
                    relevantJobItem.FinalInspectionTestCode = finalInspection.TestCode;
                    relevantJobItem.FinalInspectionTestName = finalInspection.TestName;
                }
            }


            foreach (var jobDocument in thisJob.WorksOrderAttachedDocuments) //Documents associated with job.
            {
                viewModel.WorkshopJobDocuments.Add(jobDocument);
            }
            // Raises a change notification named after this method, so listeners can react once
            // loading has finished.
            RaisePropertyChanged(nameof(InitialiseViewModel));
        }

        public override void Initialise()
        {
            // A new job gets a placeholder RecId and today's dates. Status and Type keep their
            // defaults, and their indexes are looked up as in InitialiseViewModel.
            viewModel = new JobCreationViewModel
            {
                RecId = Support.GetDummyRecId(ElsaRaProductVersionEnum.Corporate),
                Jobdate = System.DateTime.Now,
                EstimatedCompletionDate = System.DateTime.Now
            };

            var statusItem = Statuses.SingleOrDefault(a => a.DatabaseId == (decimal)viewModel.Status);
            StatusIndex = Statuses.IndexOf(statusItem);
            var typeItem = JobTypes.SingleOrDefault(a => a.DatabaseId == (decimal)viewModel.Type);
            TypeIndex = JobTypes.IndexOf(typeItem);
        }

        /// <summary>
        /// Saving replaces rather than merges. Stored documents, final inspections and tests for
        /// each item are deleted and then written again from memory. An item removed from JobItems
        /// is deleted along with its tests.
        /// </summary>
        protected override void SaveInternally(CreateWorkshopJobParameters parameters)
        {
            // Header, documents, final inspections, removed items, then each item with its tests
            // and final inspection, and finally the created stock items are written in that order.
            var jobHdrParameters = parameters.JobHdrCreationDetails;
            var jobItemParameters = parameters.JobItemCreationDetails;
            var jobDocumentParameters = parameters.JobDocumentDetails;

            //Job header
            var jobHeader = new WorksOrder
            {
                JobNo = tempJobNo,
                Type = jobHdrParameters.JobType,
                Acct = jobHdrParameters.Acct,
                AcctName = jobHdrParameters.AcctName,
                EstCompDate = jobHdrParameters.EstimatedCompletionDate,
                Depot = jobHdrParameters.Depot,
                JobDate = jobHdrParameters.JobDate,
                Username = jobHdrParameters.MobileUsername,
                Manager = JobManagerCode,
                ManagerName = JobManagerName,
                Status = jobHdrParameters.HeaderStatus,
                InspRECID = jobHdrParameters.RecId
            };
            // The manager code and name come from the controller's properties, not from the
            // parameters.
            session.DBData.Save(jobHeader);

            //Make sure there are no documents saved for this job - they will all be resaved.
            var docsToDelete = session.DBData.GetTable<AttachedDocuments>().Where(a => a.OrderNo == tempJobNo);
            // Removes every document row for this job number before the current list is rewritten.
            session.DBData.DeleteCollection(docsToDelete);

            foreach (CreateWorkshopJobParameters.CreateJobDocumentParameters doc in jobDocumentParameters)
            {
                // Each parameter carries an AttachedDocuments object as JSON. It is copied field
                // by field, with OrderNo forced to the job being edited.
                var item = JsonConvert.DeserializeObject<AttachedDocuments>(doc.SerializedDocument);

                var jobDoc = new AttachedDocuments
                {
                    DocumentType = item.DocumentType,
                    DocumentSource = item.DocumentSource,
                    RecID = item.RecID,
                    OrderNo = tempJobNo,
                    FileName = item.FileName,
                    FilePath = item.FilePath,
                    DocumentAction = item.DocumentAction,
                    Copies = item.Copies,
                    IsAuthorisationNote = item.IsAuthorisationNote,
                    IsAcknowledgment = item.IsAcknowledgment,
                    IsEstimate = item.IsEstimate,
                    IsJobSheet = item.IsJobSheet,
                    IsCompletionNote = item.IsCompletionNote,
                    IsReturnNote = item.IsReturnNote,
                    IsInvoice = item.IsInvoice
                };

                session.DBData.Save(jobDoc);
            }

            // Final inspections are keyed by the header RecId, not by the job number, and each one
            // is rebuilt from its item further down.
            var finalInspections = session.DBData.GetTable<WorksOrderFinalInspection>().Where(a => a.JobRecid == jobHdrParameters.RecId);
            session.DBData.DeleteCollection(finalInspections);

            // Stored items no longer in JobItems are deleted with their tests.
            var keptItemIds = JobItems.Select(a => a.InspRECID).ToList();
            // Rows are loaded into memory before the Contains filter runs against the kept ids.
            var removedItems = session.DBData.GetTable<WorksOrderItem>().Where(a => a.JobNo == tempJobNo).ToList()
                                      .Where(a => !keptItemIds.Contains(a.InspRECID)).ToList();
            foreach (WorksOrderItem removed in removedItems)
            {
                // Tests are deleted before the item rows they hang under.
                var removedTests = session.DBData.GetTable<WorksOrderItemTest>().Where(a => a.InspParItem == removed.InspRECID);
                session.DBData.DeleteCollection(removedTests);
                var removedRows = session.DBData.GetTable<WorksOrderItem>().Where(a => a.InspRECID == removed.InspRECID);
                session.DBData.DeleteCollection(removedRows);
            }

            //Job items & tests
            foreach (WorksOrderItem item in JobItems)
            {
                // Stamps the item with the edited job number before saving, including items added
                // during this edit.
                item.JobNo = tempJobNo;
                session.DBData.Save(item);

                // Deletes the stored tests first, then rebuilds them from item.Tests linked by
                // InspParItem, so tests dropped in memory disappear.
                var itemTests = session.DBData.GetTable<WorksOrderItemTest>().Where(a => a.InspParItem == item.InspRECID);
                session.DBData.DeleteCollection(itemTests);

                foreach (WorksOrderItemTest test in item.Tests)
                {
                    var jobTest = new WorksOrderItemTest
                    {
                        TestCode = test.TestCode,
                        InspParItem = item.InspRECID,
                        InspRecID = test.InspRecID,
                        Status = test.Status,
                        JobNo = tempJobNo,
                        Title = test.Title,
                        Inspection = test.Inspection
                    };
                    session.DBData.Save(jobTest);
                }

                // A final inspection is written only when both the test recid and the code are
                // non-blank, and its status is always reset to NF.
                if (!string.IsNullOrWhiteSpace(item.FinalInspectionJobItemTestRecid) && !string.IsNullOrWhiteSpace(item.FinalInspectionTestCode))
                {
                    var finalInspection = new WorksOrderFinalInspection
                    {
                        JobNo = tempJobNo,
                        ItemDesc = item.Description,
                        ItemNo = item.ItemNo,
                        JobItemTestsRecid = item.FinalInspectionJobItemTestRecid,
                        SerialNo = item.SerialNo,
                        Status = JobItemTestsEnum.Status.NF,
                        TestCode = item.FinalInspectionTestCode,
                        TestName = item.FinalInspectionTestName,
                        JobRecid = jobHdrParameters.RecId,
                        JobItemRecid = item.InspRECID
                    };

                    session.DBData.Save(finalInspection);
                }
            }

            // Stock items created while editing are saved alongside the job.
            foreach (StockItemCorporate item in CreatedItemsList)
            {
                session.DBData.Save(item);
            }
        }

        /// <summary>
        /// Returns the status currently held in the view model, which may differ from
        /// OriginalStatus after an edit.
        /// </summary>
        public WorksOrder.StatusEnum GetJobHeaderStatus()
        {
            return viewModel.Status;
        }

        /// <summary>
        /// Changes only the in-memory lists; the stored row is deleted when SaveInternally next
        /// runs. If two created items share the ItemNo, SingleOrDefault throws.
        /// </summary>
        public override void RemoveItem(WorksOrderItem jobItemToRemove)
        {
            JobItems.Remove(jobItemToRemove);

            var matchingItemCreated = CreatedItemsList.SingleOrDefault(a => a.ItemNo == jobItemToRemove.ItemNo);

            if (matchingItemCreated != null)
            {
                CreatedItemsList.Remove(matchingItemCreated);
            }
        }

        /// <summary>
        /// True when any allocation on any item is issued; an empty list gives false.
        /// </summary>
        public bool AreAllocationsIssued(System.Collections.Generic.List<WorksOrderItem> items)
        {
            return items.Exists(x => x.Allocations.Exists(y => y.Issued));
        }
    }
}
