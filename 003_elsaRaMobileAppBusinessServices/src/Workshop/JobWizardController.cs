/*
 * Runs a multi-step workshop job form in the mobile app. It finds a job, selects its items,
 * collects parts, labour, tests, documents, photos and signatures, and then queues the server
 * transactions that save or complete the job. All working data lives in one JobWizardFormState.
 * Initialize reloads that state from the app database and SaveState writes it back, with labour
 * lists stored as JSON strings. Most actions change State and then raise FormStateChanged with the
 * tab to show, while ShowMessage and similar events report problems. SaveJob validates first, then
 * queues allocation, labour, header, signature and image transactions in that order, and finally
 * resets the state.
 */
namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using elsaRa.Mobile.AppBusinessServices.Models;
    using elsaRa.Mobile.Common.Resources;
    using elsaRa.Mobile.CommonData.Enums;
    using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
    using elsaRa.Mobile.CommonData.Models;
    using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
    using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
    using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
    using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
    using elsaRa.Mobile.CommonData.Utilities;
    using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
    using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
    using elsaRa.Mobile.AppBusinessServices.Interfaces;
    using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
    using Newtonsoft.Json;
    using NLog;

    using Xamarin.Essentials;
    using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

    /// <summary>
    /// Stores the form state
    /// </summary>
    public class JobWizardController : SupplierRecallCompletionControllerBase, Search.IJobSearch
    {
        /// <summary>
        /// Loads jobs by number. Initialize, SearchForJob and RefreshWorksOrder call it with
        /// different flag pairs.
        /// </summary>
        protected readonly IWorkshopHelper workshopHelper;
        /// <summary>
        /// Reads file bytes for attached documents in SaveAttachedDocuments and photo streams in
        /// CreateJobActionImages.
        /// </summary>
        protected readonly IImageLoader imageLoader;
        /// <summary>
        /// Supplies display names for job types, item types, manual statuses and allocation
        /// statuses, and the PO reason list.
        /// </summary>
        protected readonly IWorkshopJobTextManager textManager;
        /// <summary>
        /// Used only by SaveParts to check whether enough stock exists for a selected approved
        /// part.
        /// </summary>
        protected readonly IStockItemAvailabilityHelper availabilityHelper;
        /// <summary>
        /// Built from the session in the constructor. It finds the parts to order and sends PO
        /// requests for the current state.
        /// </summary>
        protected readonly POHelper poHelper;
        protected readonly FinalInspectionHelper finalInspectionHelper;
        private readonly Helpers.CustomerSearchHelper customerSearchHelper;
        /// <summary>
        /// Backing value for StatusIndex. It holds the position in Statuses last chosen, not a
        /// status code.
        /// </summary>
        private int statusIndex;

        /// <summary>
        /// Meter readings gathered per completed metered item on corporate sessions.
        /// CompleteJobHeader serializes the list into the header transaction. Initialize clears it
        /// only on corporate sessions, and CompleteCurrentItem creates it when it is null.
        /// </summary>
        protected List<WorksOrderItemMeterReadings> ItemsMeterReadings { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JobWizardController" /> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="imageLoader">The image loader.</param>
        /// <param name="workshopHelper">The workshop helper.</param>
        /// <param name="textManager">The workshop job text manager.</param>
        /// <param name="availabilityHelper">The availability helper.</param>
        /// <param name="statusListFactory">The status list.</param>
        public JobWizardController(IAppServices session, IImageLoader imageLoader, IWorkshopHelper workshopHelper, IWorkshopJobTextManager textManager, IStockItemAvailabilityHelper availabilityHelper, ISpinnerItemsFactory statusListFactory)
        {
            // Each dependency is checked for null here, so the failure happens at construction and
            // not later inside a wizard step. The PO and final inspection helpers are built from
            // the same session, not injected.
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.imageLoader = imageLoader ?? throw new ArgumentNullException(nameof(imageLoader));
            this.workshopHelper = workshopHelper ?? throw new ArgumentNullException(nameof(workshopHelper));
            this.textManager = textManager ?? throw new ArgumentNullException(nameof(textManager));
            this.availabilityHelper = availabilityHelper ?? throw new ArgumentNullException(nameof(availabilityHelper));
            this.poHelper = new POHelper(session);
            this.finalInspectionHelper = new FinalInspectionHelper(session);
            // Fills Statuses during construction through a virtual call, so an override runs
            // before a derived constructor body. The base version reads ShowExtraWSJStatuses,
            // which needs session to be assigned already.
            this.GetSpinnerItems(statusListFactory);
        }
    
        /// <summary>
        /// Occurs when [show advanced search].
        /// </summary>
        public event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchJob;

        /// <summary>
        /// Occurs when [form state changed].
        /// </summary>
        public event EventHandler<FormStateChangeEventArgs> FormStateChanged;

        /// <summary>
        /// Occurs when [show message].
        /// </summary>
        public event EventHandler<ShowMessageEnumEventArgs<WorkshopJobMessage>> ShowMessage;

        /// <summary>
        /// Occurs when [show message] when back order has issue.
        /// </summary>
        public event EventHandler<ShowMessageEventArgs> ShowBackOrderMessage;

        /// <summary>
        /// Occurs when [show CX API message].
        /// </summary>
        public event EventHandler<ShowMessageEventArgs> ShowCXAPIMessage;

        /// <summary>
        /// Occurs when [job saved].
        /// </summary>
        /// <value>
        /// The job saved.
        /// </value>
        public event EventHandler<SendEmailEventArgs> JobSaved;

        /// <summary>
        /// Occurs when [update po number].
        /// </summary>
        /// <value>
        /// The update po number.
        /// </value>
        public event EventHandler<AddPONumberToPartEventArgs> UpdatePONumber;

        /// <summary>
        /// Occurs when [items updated].
        /// </summary>
        public event EventHandler ItemsUpdated;

        /// <summary>
        /// Gets the state of the form.
        /// </summary>
        public JobWizardFormState State { get; protected set; }

        /// <summary>
        /// True only on corporate sessions that also have the cost-linking option turned on. On any
        /// other session it is false, whatever the option says.
        /// </summary>
        public bool IsWSJCostLinking => this.session.IsCorporate && this.session.MobileSystemOptions.WSJCostLinking;

        /// <summary>
        /// Controls both whether Statuses is filled and whether CompleteJobHeader sends the job's
        /// chosen status with permission to change it.
        /// </summary>
        public bool ShowExtraWSJStatuses => this.session.IsCorporate && this.session.MobileSystemOptions.SelectExtraWSJStatuses;

        public List<SpinnerItem> Statuses { get; set; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public virtual void Initialize()
        {
            // Any failure while rebuilding state falls through to Reset, which leaves an empty
            // form on the first tab. This includes a missing stored record, bad JSON, or a
            // selected item that is no longer in the item list.
            try
            {
                // The form header is stored as one row. The child collections below come from
                // their own tables and are attached to it.
                this.State = this.session.DBApp.LoadSingle<JobWizardFormState>();

                // The current item's labour entries are stored as a JSON string. They are turned
                // back into objects only when the string has content, so an empty string keeps
                // whatever list LoadSingle produced.
                if (!string.IsNullOrWhiteSpace(this.State.SerializedCurrentItemsListOfLabour))
                {
                    this.State.CurrentItemsListOfLabour = JsonConvert.DeserializeObject<List<Labour>>(this.State.SerializedCurrentItemsListOfLabour);
                }

                this.State.Items = this.session.DBApp.LoadAll<JobWizardFormStateItem>();
                this.State.Parts = this.session.DBApp.LoadAll<ApprovedPartsResult>();

                // Each item's labour list is rebuilt from its JSON copy. SaveState writes that
                // copy back before flushing.
                foreach (var item in this.State.Items)
                {
                    if (!string.IsNullOrWhiteSpace(item.SerializedListOfLabour))
                    {
                        item.ListOfLabour = JsonConvert.DeserializeObject<List<Labour>>(item.SerializedListOfLabour);
                    }
                }

                this.State.Allocations = this.session.DBApp.LoadAll<JobWizardFormStateAllocation>();

                // Distinct drops repeated test rows using JobWizardFormStateTest's own equality
                // before the list is stored on the state.
                var distinct = this.session.DBApp.LoadAll<JobWizardFormStateTest>().Distinct();
                this.State.Tests = distinct.ToList();
                this.State.FinalInspections = this.session.DBApp.LoadAll<JobWizardFormStateFinalInspection>();

                // Supplier recalls are not kept with the form rows. They are read again from the
                // data database for each item by matching item number.
                foreach (var item in this.State.Items)
                {
                    item.SupplierRecalls = this.session.DBData.GetTable<SupplierRecallDTO>().Where(x => x.ItemNo == item.ItemNo).ToList();
                }

                // The job itself is loaded fresh through the workshop helper instead of from the
                // form tables, using the saved job number.
                if (this.State.JobNo != null)
                {
                    this.State.Job = this.workshopHelper.GetJob(this.State.JobNo, true, false);
                }

                if (this.State.SelectedItemRecId != null)
                {
                    // First throws when no item has the saved record id. The catch then resets the
                    // whole form instead of leaving a half-restored selection.
                    this.State.SelectedItem = this.State.Items.First(x => x.InspRecId == this.State.SelectedItemRecId);
                    this.SupplierRecalls = this.State.SelectedItem.SupplierRecalls;
                    // Rebuilds the paused-labour data of the selected item so its timer can
                    // continue after a restart.
                    JobWizardLabourCalculator.DeSerializePauses(this.State.SelectedItem);
                }

                if (this.session.IsCorporate)
                {
                    // On corporate sessions, meter readings from earlier runs are not restored.
                    // The list starts empty and documents are reloaded from their table.
                    this.ItemsMeterReadings = new List<WorksOrderItemMeterReadings>();
                    this.State.WorkshopJobDocuments = this.session.DBApp.LoadAll<JobWizardFormStateDocuments>();
                }

                this.RaiseFormStateChanged();
            }
            catch
            {
                // Reset may delete the job's photos before clearing, so a failed reload of a
                // started job can drop its images.
                this.Reset();
            }
        }

        /// <summary>
        /// Removes the labour.
        /// </summary>
        /// <param name="labour">The labour.</param>
        public void RemoveLabour(Labour labour)
        {
            this.State.SelectedItem.ListOfLabour.Remove(labour);
        }

        /// <summary>
        /// Writes the whole form to the app database. Initialize reads it back. The JSON copies of
        /// labour lists must be refreshed before the rows are flushed, or stale labour would be
        /// saved.
        /// </summary>
        public void SaveState()
        {
            // Serialize first so the single header row carries the current item's labour entries
            // when it is flushed.
            this.State.SerializedCurrentItemsListOfLabour = JsonConvert.SerializeObject(this.State.CurrentItemsListOfLabour);

            this.session.DBApp.FlushSingle(this.State);

            // Every item, not only the selected one, gets its labour list re-serialized before the
            // item table is flushed.
            foreach (var item in this.State.Items)
            {
                item.SerializedListOfLabour = JsonConvert.SerializeObject(item.ListOfLabour);
            }

            this.session.DBApp.Flush(this.State.Items);
            this.session.DBApp.Flush(this.State.Parts);
            this.session.DBApp.Flush(this.State.Allocations);
            this.session.DBApp.Flush(this.State.Tests);
            this.session.DBApp.Flush(this.State.FinalInspections);
            this.session.DBApp.Flush(this.State.WorkshopJobDocuments);

            foreach (var item in this.GetAllSupplierRecalls())
            {
                // Foolish bit of code to get around a silly issue with attributes and SQLite.
                this.session.DBData.Delete(item);
                this.session.DBData.Save(item);
            }
        }
  
        /// <summary>
        /// Saves the parts.
        /// </summary>
        /// <param name="overrideShortage">If set to <c>true</c> [override shortage].</param>
        public void SaveParts(bool overrideShortage)
        {
            // Parts with enough stock become normal allocations. Parts that are short become
            // back-order allocations, but only when PO requests are enabled and a supplier and
            // price can be found.
            var approvedPartsForCheckAvailability = new List<ApprovedPartsResult>();
            var approvedPartsForBackOrder = new List<ApprovedPartsResult>();
            var availability = StockItemEnums.ItemAvailability.NotLinked;

            // A stock check runs only when the shortage is not overridden and the device is
            // online. If either is false, both lists stay empty and no allocations are created.
            if (!overrideShortage && this.DoStockCheck())
            {
                // Only parts the user ticked are considered. Each one is checked against its
                // requested quantity plus everything already allocated for the same item.
                foreach (var item in this.State.Parts.Where(a => a.Selected))
                {
                    // Allocated quantity sums the editable (non read-only) allocations already
                    // saved in the app table for this item number. Server allocations, which are
                    // read-only, are not counted.
                    var allocatedQty = this.session.DBApp.GetTable<JobWizardFormStateAllocation>().Where(a => a.ReadOnly == false && a.ItemNo == item.ItemNo).ToList().Sum(a => a.Quantity);
                    availability = this.availabilityHelper.CheckAvailability(item.ItemNo, item.QTY + allocatedQty, item.RECID);
                    if (availability == StockItemEnums.ItemAvailability.Insufficient ||
                        availability == StockItemEnums.ItemAvailability.NoneAvailable)
                    {
                        // A short part with PO requests disabled is added to neither list, so no
                        // allocation is created for it.
                        if (this.session.MobileSystemOptions.PORequest)
                        {
                            approvedPartsForBackOrder.Add(item);
                        }
                    }
                    else
                    {
                        approvedPartsForCheckAvailability.Add(item);
                    }
                }
            }

            // Parts whose supplier or price lookup fails are removed here and reported to the
            // user, so only fully priced back orders reach CreatePart.
            var approvedPartsForBackOrderWithSupplierPrice = this.GetSupplierAndPrice(approvedPartsForBackOrder);

            foreach (var item in approvedPartsForBackOrderWithSupplierPrice)
            {
                this.CreatePart(item, true);
            }

            foreach (var item in approvedPartsForCheckAvailability)
            {
                this.CreatePart(item, false);
            }
        }

        /// <summary>
        /// Saves one new editable stock allocation for the selected item straight to the app table,
        /// marked as a back order and PO request when backOrdered is true. SaveAllocations later
        /// sends it to the server.
        /// </summary>
        private void CreatePart(ApprovedPartsResult part, bool backOrdered)
        {
            // The empty RecId marks the allocation as new. SaveAllocation sends NewRecId as the
            // record id for the server instead.
            var allocation = new JobWizardFormStateAllocation
            {
                RecId = string.Empty,
                ItemNo = part.ItemNo,
                ItemDesc = part.StkDesc,
                Quantity = part.QTY.ConvertToDouble(),
                Recharge = false,
                ReadOnly = false,
                BackOrder = backOrdered,
                CreatePORequest = backOrdered,
                Supplier = part.Supplier,
                Price = part.BuyPrice
            };

            allocation.Status = Strings.New;
            // Needs a selected item. The allocation is tied to that item's record id, which
            // GetVisibleAllocations filters on.
            allocation.ParentRecId = this.State.SelectedItem.InspRecId;
            allocation.Depot = this.session.Depot;
            allocation.OverrideShortage = false;
            allocation.AllocationType = WorksOrderAllocation.TypeEnum.Stock;
            // A locally made record id for the product type. SaveAllocation later stores it as the
            // new record's InspRECID.
            var dummyRecId = Support.GetDummyRecId(this.session.AppSettings.ProductType);
            allocation.NewRecId = dummyRecId;
            this.session.DBApp.Save(allocation);
        }

        /// <summary>
        /// Returns the session's online flag. Stock checks need the server, so offline part saves
        /// skip them.
        /// </summary>
        protected bool DoStockCheck()
        {
            var checkStock = false;

            if (this.session.Online)
            {
                checkStock = true;
            }

            return checkStock;
        }

        /// <summary>
        /// Raises the form state changed.
        /// </summary>
        public void RaiseFormStateChanged()
        {
            this.RaiseFormStateChanged(FormStateChangeEventArgs.SelectTabEnum.NoChange);
        }

        /// <summary>
        /// Raises the form state changed.
        /// </summary>
        /// <param name="selectTab">The select tab.</param>
        public void RaiseFormStateChanged(FormStateChangeEventArgs.SelectTabEnum selectTab)
        {
            // The event carries only the tab hint. Listeners read the new data from State.
            this.FormStateChanged?.Invoke(this, new FormStateChangeEventArgs(selectTab));
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Photos are deleted only when a job is loaded and is not partially complete. A
            // partially complete job keeps its photos for the next session.
            if (this.State != null && this.State.Job != null && !this.State.Job.PartiallyComplete)
            {
                Models.Photo.DeletePhotos(this.session.DBData, this.State.Key);
            }

            // A fresh state object replaces the old one, and supplier recalls are cleared too. The
            // first tab is selected so the user starts a new search.
            this.State = new JobWizardFormState();
            this.SupplierRecalls = new List<SupplierRecallDTO>();
            this.RaiseFormStateChanged(FormStateChangeEventArgs.SelectTabEnum.First);
        }

        /// <summary>
        /// Searches for job.
        /// </summary>
        /// <param name="jobNo">The job no.</param>
        /// <returns></returns>
        public virtual bool SearchForJob(string jobNo)
        {
            // Looks up a job by number, checks that it can be worked on, and loads it into State.
            // It returns false, and the job stays cleared, for an empty number, an unknown job or
            // an invalid status.
            Logger logger = LogManager.GetCurrentClassLogger();
            // The previous job is dropped even when the search fails, so a failed search leaves no
            // job loaded.
            this.State.Job = null;

            if (string.IsNullOrEmpty(jobNo))
            {
                return false;
            }

            var job = this.workshopHelper.GetJob(jobNo, false, false);

            if (this.session.MobileSystemOptions.WriteTraceCodeToFile)
            {
                try
                {
                    logger.Info("Trace for getting the job");
                    logger.Info($"Job Found: {job.InspRECID} {job.JobNo} {job.Items.Count}");
                    LogManager.Shutdown();
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "An error occurred while tracing the job completion.");
                }
            }

            if (job == null)
            {
                // An unknown job number opens the advanced search pre-filled with the typed text
                // instead of showing an error.
                this.ShowAdvancedSearchJob?.Invoke(this, new ShowAdvancedSearchEventArgs { SearchText = jobNo, SearchFilter = 1 });
                return false;
            }

            if (!this.CheckJobIsValid(job))
            {
                return false;
            }

            // JobSelected is set before LoadJob fills items and allocations, and the change is
            // raised only after loading finishes.
            this.State.State = JobWizardFormState.StateEnum.JobSelected;
            this.LoadJob(job);
            this.RaiseFormStateChanged();

            return true;
        }

        /// <summary>
        /// Filters the approved parts by case-insensitive text over item number, description and
        /// barcode. It marks the matches with Highlight and returns them.
        /// </summary>
        public List<ApprovedPartsResult> SearchForItem(string searchCriteria)
        {
            // Every part is unhighlighted first, so only the latest matches stay highlighted.
            this.State.Parts.ToList().ForEach(a => a.Highlight = false);
 
            searchCriteria = searchCriteria.ToLower();
            // An exact barcode match, compared in lower case, in the stored barcode table adds the
            // part whose item number equals that barcode's item. This lets a scanned secondary
            // barcode find a part even when the part's own fields do not contain the text.
            var itemNoFromBarcodeTable = this.session.DBData.GetTable<Barcode>().Where(a => a.BarcodeNo.ToLower() == searchCriteria)?.FirstOrDefault()?.ItemNo;

            List<ApprovedPartsResult> filteredList;

            if (!string.IsNullOrWhiteSpace(itemNoFromBarcodeTable))
            {
                // For example, the criteria "ab12" matches an item number "XAB123" by substring.
                // The barcode branch also matches an item whose number exactly equals the one
                // linked to barcode "ab12".
                filteredList = this.State.Parts.Where(a => a.ItemNo.ToLower().Contains(searchCriteria) ||
                                                      a.ItemNo.Equals(itemNoFromBarcodeTable) ||
                                                      a.StkDesc.ToLower().Contains(searchCriteria) ||
                                                      a.Barcode.ToLower().Contains(searchCriteria)).ToList();
            }
            else
            {
                filteredList = this.State.Parts.Where(a => a.ItemNo.ToLower().Contains(searchCriteria) ||
                                                      a.StkDesc.ToLower().Contains(searchCriteria) ||
                                                      a.Barcode.ToLower().Contains(searchCriteria)).ToList();
            }

            foreach (var item in filteredList)
            {
                item.Highlight = true;
            }

            return filteredList;
        }

        /// <summary>
        /// Saves the state.
        /// </summary>
        /// <returns></returns>
        public bool SaveJob()
        {
            // Nothing is queued unless validation passes. ValidateSave raises its own message for
            // the first failed check.
            var validateSave = this.ValidateSave();

            if (validateSave)
            {
                // This queues all transactions and ends with Reset, so State is empty after a
                // successful save.
                this.CreateSaveTransactions();
            }

            return validateSave;
        }

        /// <summary>
        /// Sets the complete.
        /// </summary>
        /// <param name="complete">if set to <c>true</c> [complete].</param>
        public void SetComplete(bool complete)
        {
            // Complete is the user's choice of full completion versus a partial save. ValidateSave
            // and CompleteJobHeader both branch on it.
            this.State.Complete = complete;
            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// Starts the job.
        /// </summary>
        public virtual void StartJob()
        {
            // The start time is set before the mobile action is created, because the action
            // records it as both start and finish.
            this.State.Started = true;
            this.State.StartTime = DateTime.Now;
            this.State.State = JobWizardFormState.StateEnum.JobStarted;
            this.CreateStartJobMobileAction();
            this.RaiseFormStateChanged(FormStateChangeEventArgs.SelectTabEnum.SelectItem);
        }

        /// <summary>
        /// Records a job-start signature action on corporate sessions only. It carries no signature
        /// image and the same time for start and finish.
        /// </summary>
        protected void CreateStartJobMobileAction()
        {
            if (!this.session.IsCorporate)
            {
                return;
            }

            var workshopSignatureDetails = new Helpers.SignatureActionHelper.WorkshopSignatureDetails(null, this.State.JobNo, Helpers.SignatureActionHelper.WorkshopSignatureDetails.WorkshopActionType.WorkshopJobStart, string.Empty, this.State.Notes, this.State.StartTime, this.State.StartTime, false);
            var signatureActionHelper = new Helpers.SignatureActionHelper(this.session);
            signatureActionHelper.SaveSignatureMobileAction(workshopSignatureDetails);
        }

        /// <summary>
        /// Selects the item.
        /// </summary>
        /// <param name="key">The key.</param>
        public void SelectItem(string key)
        {
            // An unknown key does nothing and raises no event.
            var item = this.State.Items.Where(x => x.Key == key).FirstOrDefault();
            if (item != null)
            {
                this.State.SelectedItemRecId = item.InspRecId;
                this.State.SelectedItem = item;
                this.State.State = JobWizardFormState.StateEnum.ItemSelected;
                // The item's labour fields are copied into the state-level working fields that the
                // labour screens edit. CompleteCurrentItem copies them back into the item.
                this.State.Labour = item.Labour;
                this.State.CurrentItemsListOfLabour = item.ListOfLabour;
                this.State.RechargeLabour = item.RechargeLabour;
                this.SupplierRecalls = item.SupplierRecalls;
                // Selecting an item restarts its labour timer at the current time, even when the
                // item was selected before.
                item.LabourStartTime = DateTime.Now;
                item.LabourCalculator.StartLabour(DateTime.Now);
                // A start action is also recorded for each item selection on corporate sessions.
                this.CreateStartJobMobileAction();
                this.RaiseFormStateChanged(FormStateChangeEventArgs.SelectTabEnum.SelectParts);
            }
        }

        /// <summary>
        /// Uploads this instance.
        /// </summary>
        public async void Upload()
        {
            try
            {
                var fileResult = await FilePicker.PickAsync();
                if (fileResult == null)
                {
                    return;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets the signature text.
        /// </summary>
        /// <returns></returns>
        public string GetSignatureText()
        {
            // Builds the fitter signature text from the configured template by filling in the job
            // number, account number and account name. A missing template gives an empty string.
            var signatureText = string.Empty;
            signatureText = this.session.MobileSystemOptions.FitterSignatureText;

            if (signatureText == null)
            {
                signatureText = string.Empty;
            }

            signatureText = signatureText.Replace("%JOBNO%", this.State.JobNo);

            // With no loaded job, the account placeholders become empty. For example, "Job %JOBNO%
            // %ACCTNAME%" with job number J1 gives "Job J1 ".
            if (this.State.Job == null)
            {
                return signatureText.Replace("%ACCTNO%", string.Empty).Replace("%ACCTNAME%", string.Empty);
            }

            signatureText = signatureText.Replace("%ACCTNO%", this.State.Job.Acct);
            signatureText = signatureText.Replace("%ACCTNAME%", this.State.Job.AcctName);

            return signatureText;
        }

        /// <summary>
        /// Updates the finish time if not already completed, sets the time to completion.
        /// </summary>
        public void UpdateFinishTime()
        {
            // Once the form is marked finished, later calls keep the recorded finish time.
            if (!this.State.Finished)
            {
                this.State.FinishTime = System.DateTime.Now;
            }
        }

        /// <summary>
        /// Sets the allocation filter.
        /// </summary>
        /// <param name="newItemsOnly">if set to <c>true</c> [new items only].</param>
        public void SetAllocationFilter(bool newItemsOnly)
        {
            this.State.ShowNewAllocationsOnly = newItemsOnly;
            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// Gets the visible allocations.
        /// </summary>
        /// <returns></returns>
        public List<JobWizardFormStateAllocation> GetVisibleAllocations()
        {
            // Shows only the allocations under the selected item, optionally limited to new
            // editable ones, and sorted by item number.
            var allocations = this.State.Allocations.Where(x => x.ParentRecId == this.State.SelectedItemRecId).ToList();

            if (this.State.ShowNewAllocationsOnly)
            {
                allocations = allocations.Where(x => x.ReadOnly == false).ToList();
            }

            allocations = allocations.OrderBy(x => x.ItemNo).ToList();

            return allocations;
        }

        /// <summary>
        /// Gets the visible tests.
        /// </summary>
        /// <returns></returns>
        public List<JobWizardFormStateTest> GetVisibleTests()
        {
            if (!this.session.IsCorporate)
            {
                // Non-corporate sessions show every test whatever item is selected, and return the
                // state's own list, not a copy.
                return this.State.Tests;
            }

            return this.State.Tests.Where(x => x.ParentRecId == this.State.SelectedItemRecId).ToList();
        }

        /// <summary>
        /// Completes the current item.
        /// </summary>
        public void CompleteCurrentItem()
        {
            // Unfinished PO estimate fields are cleared whenever an item is completed, even if the
            // item then fails the meter check.
            this.ClearUnknownEstimateState();

            if (this.State.SelectedItem != null)
            {
                this.State.SelectedItem.Complete = true;
                // The working labour values edited since SelectItem are written back into the item
                // before any check, so they stay on the item even when completion is refused.
                this.State.SelectedItem.ListOfLabour = this.State.CurrentItemsListOfLabour;
                this.State.SelectedItem.Labour = this.State.Labour;
                this.State.SelectedItem.RechargeLabour = this.State.RechargeLabour;

                if (this.session.IsCorporate && this.State.SelectedItem.Metered)
                {
                    // On corporate metered items, when full completion is required, a new reading
                    // equal to a nonzero initial reading is refused. For example, initial 1200 and
                    // new 1200 is refused and the item stays incomplete, but new 1250, or a new
                    // reading of 0, is accepted.
                    if (this.session.MobileSystemOptions.CompleteWorkshopJob && this.State.NewMeterReading == this.State.SelectedItem.MeterInitial && this.State.NewMeterReading != 0 && this.State.SelectedItem.MeterInitial != 0)
                    {
                        this.State.SelectedItem.Complete = false;
                        this.RaiseShowMessage(WorkshopJobMessage.MeterReadingRequired);
                        return;
                    }

                    this.ItemsMeterReadings = this.ItemsMeterReadings ?? new List<WorksOrderItemMeterReadings>();
                    // Each successful completion appends a reading for this item, taken from the
                    // state-level NewMeterReading.
                    this.ItemsMeterReadings.Add(new WorksOrderItemMeterReadings
                    {
                        ItemNo = this.State.SelectedItem.ItemNo,
                        JobItemRecId = this.State.SelectedItemRecId,
                        MeterReading = this.State.NewMeterReading
                    });
                }
            }

            // The notes tab appears only once every item is complete. Otherwise the user goes back
            // to pick another item.
            if (this.State.Items.Any(x => x.Complete == false))
            {
                this.RaiseFormStateChanged(FormStateChangeEventArgs.SelectTabEnum.SelectItem);
            }
            else
            {
                this.RaiseFormStateChanged(FormStateChangeEventArgs.SelectTabEnum.Notes);
            }
        }

        /// <summary>
        /// Adds the labour.
        /// </summary>
        /// <param name="labourValue">The labour value.</param>
        /// <param name="recharge">if set to <c>true</c> [recharge].</param>
        public void AddLabour(double labourValue, bool recharge)
        {
            // Adds to the state-level working list, which belongs to the selected item only after
            // CompleteCurrentItem copies it back.
            this.State.CurrentItemsListOfLabour.Add(new Labour { LabourValue = labourValue, Recharge = recharge });
        }

        /// <summary>
        /// Removes the allocation.
        /// </summary>
        /// <param name="allocation">The allocation.</param>
        public void RemoveAllocation(JobWizardFormStateAllocation allocation)
        {
            // Removes every entry equal to the given allocation. The change is persisted at once,
            // so it survives a restart before the job is saved.
            this.State.Allocations.RemoveAll(x => x == allocation);
            this.SaveState();
            this.RaiseFormStateChanged();
        }

        public void RefreshTestResults()
        {
            // Marks a test passed when any stored test result exists for its key, whatever that
            // result's own Passed flag says. Tests already passed are not checked again.
            foreach (var test in this.State.Tests)
            {
                if (test.Passed)
                {
                    continue;
                }

                if (this.CheckForPassedTest(test.Key))
                {
                    test.Passed = true;
                }
            }
        }

        private void RaiseItemsUpdated()
        {
            this.ItemsUpdated?.Invoke(this, new EventArgs());
        }
       
        public void UpdateMobileRecId(string mobileRecID, string jobRecID)
        {
            // Only the first test with this job record id gets the mobile record id. No match does
            // nothing.
            var test = this.State.Tests.Where(a => a.JobRecId == jobRecID).FirstOrDefault();

            if (test == null)
            {
                return;
            }

            // Needed for extended tests
            test.MobileRecId = mobileRecID;
        }

        /// <summary>
        /// Gets the spinner items.
        /// </summary>
        /// <param name="statusListFactory">The status status list factory.</param>
        /// <returns></returns>
        protected virtual void GetSpinnerItems(ISpinnerItemsFactory statusListFactory)
        {
            // Statuses is filled only when extra statuses are enabled. Otherwise it stays unset
            // and StatusIndex must not be used.
            if (this.ShowExtraWSJStatuses)
            {
                this.Statuses = statusListFactory.GetSpinnerItems();
                var itemsToRemove = this.Statuses.Where(a => a.DatabaseId != 0 &&
                                                             a.DatabaseId != 1 &&
                                                             a.DatabaseId != 2 &&
                                                             a.DatabaseId != 3 &&
                                                             a.DatabaseId != 4 &&
                                                             a.DatabaseId != 5).ToList();
                this.Statuses.RemoveRange(6, itemsToRemove.Count());
                this.Statuses.RemoveRange(0, 1);
            }
        }
        
        public int StatusIndex
        {
            get => this.statusIndex;

            set
            {
                this.statusIndex = value;
                // The index picks an entry in Statuses, and that entry's database id is cast
                // straight to the job status enum. With no job loaded, only the index is stored.
                var statuses = this.Statuses[value];

                if (this.State.Job != null)
                {
                    this.State.Job.Status = (WorksOrder.StatusEnum)statuses.DatabaseId;
                }
            }
        }

        private bool CheckForPassedTest(string jobWizardFormStateTestKey)
        {
            // True when at least one test result row refers to the given form test key. Pass or
            // fail is not considered.
            return this.session.DBData.GetTable<Models.TestResult>().Where(x => x.JobWizardFormStateKey == jobWizardFormStateTestKey).Any();
        }

        /// <summary>
        /// Copies a fetched job into State. Items and allocations are replaced, Complete defaults
        /// to true and the required photo count is summed per item. Tests are added to the existing
        /// list, not replaced.
        /// </summary>
        protected void LoadJob(WorksOrder job, bool customerCreatedItem = false)
        {
            this.State.Job = job;
            this.State.InspRecID = job.InspRECID;
            this.State.JobNo = this.State.Job.JobNo;
            this.State.Items = new List<JobWizardFormStateItem>();
            this.State.Allocations = new List<JobWizardFormStateAllocation>();
            this.State.Complete = true;
            this.State.RequiredImages = 0;
            this.State.CustomerCreatedStockItem = customerCreatedItem;

            // Office sessions resume a partially completed job with its earlier start time, labour
            // and recharge flag, and mark it as already started.
            if (this.session.IsOffice)
            {
                this.State.PartiallyCompleted = job.PartiallyComplete;

                if (this.State.PartiallyCompleted)
                {
                    this.State.Started = true;
                    this.State.StartTime = this.State.Job.StartTime;
                    this.State.Labour = this.State.Job.OldLabour;
                    this.State.RechargeLabour = this.State.Job.Recharge;
                }
            }

            this.State.Notes = job.PODNotes;

            foreach (var jobItem in job.Items)
            {
                this.LoadWorksOrderItem(job, jobItem);
            }

            // The saved selected item is restored only for a partially completed job on the Office
            // product. If no item matches, SelectedItem becomes null.
            if (this.State.PartiallyCompleted && this.session.AppSettings.ProductType == ElsaRaProductVersionEnum.Office && !string.IsNullOrEmpty(this.State.Job.SelectedItemRecid))
            {
                this.State.SelectedItemRecId = this.State.Job.SelectedItemRecid;
                this.State.SelectedItem = this.State.Items.FirstOrDefault(x => x.InspRecId == this.State.SelectedItemRecId);
            }

            if (this.session.IsCorporate)
            {
                this.State.JobTypeName = this.textManager.GetJobTypeName(job);

                if (this.session.MobileSystemOptions.FinalInspection)
                {
                    // Final inspections are replaced only when that option is on. Otherwise the
                    // previous list stays on the state.
                    this.State.FinalInspections = this.LoadFinalInspections(job);
                }

                this.State.WorkshopJobDocuments = this.LoadAttachedDocuments(job);
            }
            else
            {
                this.State.JobTypeName = job.TypeName;
            }
        }

        /// <summary>
        /// The order matters. Labour allocations are checked against State.Allocations, SaveLabour
        /// sets the job's old labour before CompleteJobHeader saves the job, signatures and photos
        /// go after the header, and Reset must come last because every step reads State.
        /// </summary>
        protected virtual void CreateSaveTransactions()
        {
            this.SaveAllocations();
            this.SaveLabour();
            this.CompleteJobHeader();
            this.CompleteJobAction();

            // The email event fires for every corporate save, and for other sessions only on full
            // completion or when incomplete jobs also collect signatures and email.
            if (this.session.IsCorporate || this.State.Complete || this.session.MobileSystemOptions.SignatureAndEmailForIncompleteJobs)
            {
                this.JobSaved?.Invoke(this, new SendEmailEventArgs(this.State.Job.DelEmail, this.State.JobNo));
            }

            if (this.session.IsCorporate)
            {
                if (this.session.SystemOptions.UseCrystalForExtendedTestDefs)
                {
                    // Corporate sessions either archive or send the stored extended test
                    // definition parameters, depending on a system option.
                    this.ArchiveDocuments();
                }
                else
                {
                    this.SendEmails();
                }
            }

            this.Reset();
        }

        private void SendEmails()
        {
            // Queues one send transaction for each stored parameter record whose identifier is
            // this job's record id and whose type is the send parameters type. The records are
            // left in place.
            var emails = this.session.DBApp.GetTable<SerializedData>();

            var seriliased = emails.Where(a => a.Identifier == this.State.Job.InspRECID && a.Type == typeof(SendExtendedTestDefParameters).FullName).ToList();
            foreach (var email in seriliased)
            {
                var emailParams = JsonConvert.DeserializeObject<SendExtendedTestDefParameters>(email.Data);
                this.session.SaveTransaction(TransactionType.SendExtendedTestDef, emailParams);
            }
        }

        private void ArchiveDocuments()
        {
            var emails = this.session.DBApp.GetTable<SerializedData>();

            // Only the first matching record is archived, but all matching records are then
            // deleted from the app database.
            var serialisedEmails = emails.Where(a => a.Identifier == this.State.Job.InspRECID && a.Type == typeof(SendExtendedTestDefParameters).FullName).ToList();
            var sendExtendedTestDefParameters = JsonConvert.DeserializeObject<SendExtendedTestDefParameters>(serialisedEmails[0].Data);

            this.session.SaveTransaction(TransactionType.ArchiveExtendedTestDef, sendExtendedTestDefParameters);

            this.session.DBApp.DeleteCollection(serialisedEmails);
        }
        
        /// <summary>
        /// Gives the base class every supplier recall on the loaded job's items. Without a job it
        /// returns an empty list, so SaveState has nothing to rewrite.
        /// </summary>
        protected override List<SupplierRecallDTO> GetAllSupplierRecalls()
        {
            if (this.State?.Job != null)
            {
                return this.State.Job.Items.SelectMany(a => a.SupplierRecalls).ToList();
            }

            return new List<SupplierRecallDTO>();
        }

        /// <summary>
        /// Copies the job's final inspection rows into form rows, one for one and in the same
        /// order, keeping status so ValidateSave can look for untested ones.
        /// </summary>
        private List<JobWizardFormStateFinalInspection> LoadFinalInspections(WorksOrder job)
        {
            var finalInspections = new List<JobWizardFormStateFinalInspection>();

            foreach (var finalInsp in job.WorksOrderFinalInspections)
            {
                var jobWizFormFinalInspectionState = new JobWizardFormStateFinalInspection()
                {
                    ItemDesc = finalInsp.ItemDesc,
                    ItemNo = finalInsp.ItemNo,
                    JobItemTestsRecid = finalInsp.JobItemTestsRecid,
                    SerialNo = finalInsp.SerialNo,
                    Status = finalInsp.Status,
                    TestCode = finalInsp.TestCode,
                    TestName = finalInsp.TestName,
                    JobRecid = finalInsp.JobRecid,
                    JobNo = finalInsp.JobNo,
                    JobItemRecid = finalInsp.JobItemRecid
                };

                finalInspections.Add(jobWizFormFinalInspectionState);
            }

            return finalInspections;
        }

        /// <summary>
        /// Copies the job's attached document records into form rows, which the documents tab can
        /// edit and RemoveDocument can drop.
        /// </summary>
        private List<JobWizardFormStateDocuments> LoadAttachedDocuments(WorksOrder job)
        {
            var attachedDocuments = new List<JobWizardFormStateDocuments>();

            foreach (var doc in job.WorksOrderAttachedDocuments)
            {
                var jobWizFormDocumentState = new JobWizardFormStateDocuments()
                {
                    DocumentType = doc.DocumentType,
                    DocumentSource = doc.DocumentSource,
                    DocumentAction = doc.DocumentAction,
                    Copies = doc.Copies,
                    RecID = doc.RecID,
                    OrderNo = doc.OrderNo,
                    FileName = doc.FileName,
                    FilePath = doc.FilePath,
                    IsAuthorisationNote = doc.IsAuthorisationNote,
                    IsAcknowledgment = doc.IsAcknowledgment,
                    IsEstimate = doc.IsEstimate,
                    IsJobSheet = doc.IsJobSheet,
                    IsCompletionNote = doc.IsCompletionNote,
                    IsReturnNote = doc.IsReturnNote,
                    IsInvoice = doc.IsInvoice,
                    DocAmended = doc.DocAmended
                };

                attachedDocuments.Add(jobWizFormDocumentState);
            }

            return attachedDocuments;
        }

        /// <summary>
        /// Turns the form documents into JSON for the header transaction. It loads each file's
        /// bytes from the local path and rewrites the path under the configured images folder by
        /// current year and month number.
        /// </summary>
        private string SaveAttachedDocuments(List<JobWizardFormStateDocuments> documents, string jobNo)
        {
            var attachedDocuments = new List<AttachedDocuments>();

            foreach (var doc in documents)
            {
                var imageBytes = this.imageLoader.LoadByteImage(doc.FilePath);

                var attachedDoc = new AttachedDocuments
                {
                    DocumentType = doc.DocumentType,
                    DocumentSource = doc.DocumentSource,
                    DocumentAction = doc.DocumentAction,
                    Copies = doc.Copies,
                    RecID = doc.RecID,
                    OrderNo = doc.OrderNo,
                    FileName = doc.FileName,
                    FilePath = $"{this.session.MobileSystemOptions.ImagesFilePath}\\{DateTime.Now.Year}\\{DateTime.Now.Month}\\{doc.FileName}",
                    IsAuthorisationNote = doc.IsAuthorisationNote,
                    IsAcknowledgment = doc.IsAcknowledgment,
                    IsEstimate = doc.IsEstimate,
                    IsJobSheet = doc.IsJobSheet,
                    IsCompletionNote = doc.IsCompletionNote,
                    IsReturnNote = doc.IsReturnNote,
                    IsInvoice = doc.IsInvoice,
                    DocAmended = doc.DocAmended,
                    ImageBytes = imageBytes
                };

                attachedDocuments.Add(attachedDoc);
            }

            return JsonConvert.SerializeObject(attachedDocuments);
        }

        public virtual void RemoveDocument(JobWizardFormStateDocuments jobDocumentToRemove) 
        {
            this.State.WorkshopJobDocuments.Remove(jobDocumentToRemove);
            this.RaiseFormStateChanged(FormStateChangeEventArgs.SelectTabEnum.Documents);
        }

        public bool AllItemsComplete()
        {
            // True when no item is incomplete, which includes a job with no items.
            return !this.State.Items.Any(x => !x.Complete);
        }

        /// <summary>
        /// Adds one job item to State together with its server allocations and tests, and adds its
        /// required photo count. Many fields take session-dependent values.
        /// </summary>
        private void LoadWorksOrderItem(WorksOrder job, WorksOrderItem jobItem)
        {
            var item = new JobWizardFormStateItem()
            {
                TypeName = this.textManager.GetWorksOrderTypeName(jobItem),
                ItemNo = jobItem.ItemNo,
                ItemDesc = jobItem.Description,
                Memo = jobItem.Memo,
                InspRecId = jobItem.InspRECID,
                SupplierRecalls = jobItem.SupplierRecalls,
                Type = jobItem.Type,
                Metered = jobItem.Metered
            };

            item.ManualStatusName = this.session.IsCorporate ? this.textManager.GetWorksOrderItemManualStatusName(jobItem) : string.Empty;
            item.TypeName = this.session.IsOffice ? job.TypeName : this.textManager.GetWorksOrderTypeName(jobItem);
            item.Details = this.textManager.GetStateItemDetails(jobItem);

            // The state-level current reading is overwritten for each item, so after loading it
            // holds the last item's reading.
            this.State.CurrentMeterReading = jobItem.MeterReading;
            // Non-corporate items keep meter values of 0.
            item.MeterInitial = this.session.IsCorporate ? jobItem.MeterInitial : 0;
            item.MeterReading = this.session.IsCorporate ? jobItem.MeterReading : 0;

            item.ChargeCode = this.session.IsCorporate ? jobItem.ChargeCode : string.Empty;
            item.ChargeCodeName = this.session.IsCorporate ? jobItem.ChargeCodeName : string.Empty;

            this.State.Items.Add(item);

            foreach (var allocationR in jobItem.Allocations)
            {
                // Allocations from the server are read-only. Only their quantities can change, and
                // SaveAllocations turns such changes into amend or delete transactions.
                var allocation = new JobWizardFormStateAllocation()
                {
                    RecId = allocationR.InspRECID,
                    ItemNo = allocationR.ItemNo,
                    ItemDesc = allocationR.Description,
                    Quantity = allocationR.Qty,
                    Recharge = allocationR.IsRechargeable,
                    ReadOnly = true,
                    AllocationType = allocationR.Type,
                    Status = this.textManager.GetWorksOrderAllocationStatusName(allocationR),
                    Depot = allocationR.Depot,
                    Issued = allocationR.Issued,
                    AddedByTemplate = allocationR.FromTemplate,
                    CreatePORequest = false,
                    MobileRequest = allocationR.MobileRequest
                };

                if (this.session.MobileSystemOptions.PORequest)
                {
                    allocation.PONumber = allocationR.PONumber;
                    allocation.QtyBack = allocationR.QtyBack;
                }

                // Corporate allocations are linked to their parent through the server's parent
                // field. Other sessions link them to the item being loaded and also keep the
                // to-follow quantity.
                if (this.session.IsCorporate)
                {
                    allocation.ParentRecId = allocationR.InspPARITEM;
                }
                else
                {
                    allocation.ParentRecId = item.InspRecId;
                    allocation.ToFollow = allocationR.ToFollow;
                }

                this.State.Allocations.Add(allocation);
            }

            if (this.State.PartiallyCompleted)
            {
                // A resumed partial job reloads all tests for this job number. A fresh job loads
                // only tests still waiting to be done.
                foreach (var testR in jobItem.Tests.Where(x => x.JobNo == jobItem.JobNo))
                {
                    this.State.Tests.Add(new JobWizardFormStateTest(job.InspRECID, job.JobNo, jobItem.ItemNo, testR));
                }
            }
            else
            {
                foreach (var testR in jobItem.Tests.Where(x => x.Status == WorksOrderItemTest.TestStatus.Yet_Test))
                {
                    this.State.Tests.Add(new JobWizardFormStateTest(job.InspRECID, job.JobNo, jobItem.ItemNo, testR));
                }
            }

            // Photo requirements add up across items. ValidateSave compares the photo count on
            // full completion with this total.
            this.State.RequiredImages += jobItem.MobileImages;
        }

        /// <summary>
        /// Refuses despatched, returned and unset jobs. On a NotSet product type it also refuses a
        /// job with no items, and it raises a warning for each refusal.
        /// </summary>
        protected bool CheckJobIsValid(WorksOrder job)
        {
            if (job.Status == WorksOrder.StatusEnum.Despatched ||
                job.Status == WorksOrder.StatusEnum.Returned ||
                job.Status == WorksOrder.StatusEnum.NotSet)
            {
                this.RaiseShowMessage(WorkshopJobMessage.InvalidJobStatus);
                return false;
            }

            if (this.session.AppSettings.ProductType == ElsaRaProductVersionEnum.NotSet && job.Items.Count == 0)
            {
                this.RaiseShowMessage(WorkshopJobMessage.InvalidJob);
                return false;
            }

            return true;
        }
        

        private void RaiseShowMessage(WorkshopJobMessage message)
        {
            this.ShowMessage?.Invoke(this, new ShowMessageEnumEventArgs<WorkshopJobMessage>(ShowMessageEventArgsBase.MessageType.Warning, message));
        }

        /// <summary>
        /// Queues the job header transaction and saves the job locally with its fitter-complete
        /// flag. An incomplete job on the Office product is sent as a save-for-progression instead
        /// of a completion.
        /// </summary>
        protected bool CompleteJobHeader()
        {
            TransactionType transactionType;

            if (this.State.Complete == false && this.session.AppSettings.ProductType == ElsaRaProductVersionEnum.Office)
            {
                transactionType = TransactionType.SaveJobForProgression;
            }
            else
            {
                transactionType = TransactionType.CompleteJobHeader;
            }

            // The employee signature image travels as the transaction's binary payload.
            var transaction = new Transaction(transactionType)
            {
                Binary = this.State.EmployeeSignature,
            };
            transaction.Parameters.Add(ParameterType.IssueNo, this.State.JobNo);
            transaction.Parameters.Add(ParameterType.Username, this.session.Userlicence.Username);
            transaction.Parameters.Add(ParameterType.DeviceId, this.session.DeviceId);
            transaction.Parameters.Add(ParameterType.PrintedName, this.State.PrintedName);
            transaction.Parameters.Add(ParameterType.Notes, this.State.Notes);
            transaction.Parameters.Add(ParameterType.ReturnDate, DateTime.Now);
            transaction.Parameters.Add(ParameterType.RecordId, this.State.Job.InspRECID);
            transaction.Parameters.Add(ParameterType.Meter, this.State.NewMeterReading);
            transaction.Parameters.Add(ParameterType.OverrideCompleteCheck, this.session.MobileSystemOptions.CompleteWorkshopJob);
            transaction.Parameters.Add(ParameterType.WorkshopSaveExtendedTests, this.session.SystemOptions.ExtendedTests);
            transaction.Parameters.Add(ParameterType.AllowFittersToSaveWorkshopJobs, !this.State.Complete && this.session.AppSettings.ProductType == ElsaRaProductVersionEnum.Office && this.session.MobileSystemOptions.SaveJobsWhenNotComplete);
            transaction.Parameters.Add(ParameterType.OverrideFailedTests, this.State.OverrideFailedTests);
            transaction.Parameters.Add(ParameterType.LanguageId, this.session.Userlicence.LanguageId);

            if (this.session.IsOffice)
            {
                transaction.Parameters.Add(ParameterType.Meter, this.State.NewMeterReading);
            }
            else
            {
                // Non-office sessions send the per-item meter readings gathered by
                // CompleteCurrentItem as JSON.
                var serializedItemMeterReading = JsonConvert.SerializeObject(this.ItemsMeterReadings);

                transaction.Parameters.Add(ParameterType.Meter, serializedItemMeterReading);
            }

            // Office sends Complete as 1 for a full completion and 0 for a partial save, and
            // stores the start time and selected item on the job so LoadJob can resume it.
            if (this.session.IsOffice)
            {
                if (!this.State.Complete)
                {
                    transaction.Parameters.Add(ParameterType.Complete, 0);
                    this.State.Job.PartiallyComplete = true;
                    this.State.Job.StartTime = this.State.StartTime;
                    this.State.Job.SelectedItemRecid = this.State.SelectedItemRecId;
                }
                else
                {
                    if (this.State.Complete)
                    {
                        transaction.Parameters.Add(ParameterType.Complete, 1);
                    }
                }
            }

            // The corporate branch sends Complete as 1 for a partial save and 0 for a full one,
            // the reverse of the Office mapping, and marks partial saves as partially complete.
            if (this.session.IsCorporate)
            {
                if (this.session.MobileSystemOptions.CompleteWorkshopJob)
                {
                    // With full completion required, any rechargeable allocation also counts as
                    // partial. For example, a complete job with one recharge allocation sends 1
                    // and is flagged partially complete.
                    if (this.State.Complete == false || this.State.Allocations.Any(a => a.Recharge))
                    {
                        transaction.Parameters.Add(ParameterType.Complete, 1);
                        this.State.Job.PartiallyComplete = true;
                    }
                    else if (this.State.Complete == true && this.State.Allocations.All(a => a.Recharge == false))
                    {
                        transaction.Parameters.Add(ParameterType.Complete, 0);
                    }
                    else
                    {
                        transaction.Parameters.Add(ParameterType.Complete, 1);
                    }
                }
                else
                {
                    if (!this.State.Complete)
                    {
                        transaction.Parameters.Add(ParameterType.Complete, 1);
                        this.State.Job.PartiallyComplete = true;
                    }
                    else
                    {
                        transaction.Parameters.Add(ParameterType.Complete, 0);
                    }
                }

                transaction.Parameters.Add(ParameterType.Description, this.State.Job.ShortDesc);
 
                // When internal notes are updated, the form notes are sent to be appended.
                // Otherwise an empty note is sent with append turned off.
                if (this.session.MobileSystemOptions.UpdateWSJInternalNotes)
                {
                    transaction.Parameters.Add(ParameterType.WorkshopJobInternalNote, this.State.Notes);
                    transaction.Parameters.Add(ParameterType.AppendWorkshopJobInternalNote, true);
                }
                else
                {
                    transaction.Parameters.Add(ParameterType.WorkshopJobInternalNote, string.Empty);
                    transaction.Parameters.Add(ParameterType.AppendWorkshopJobInternalNote, false);
                }

                transaction.Parameters.Add(ParameterType.DepotCode, this.session.Depot);

                // The job's own status, set through StatusIndex, is sent only with extra statuses
                // enabled. Otherwise NotSet is sent and status changes are refused.
                if (this.ShowExtraWSJStatuses)
                {
                    transaction.Parameters.Add(ParameterType.Status, this.State.Job.Status);
                    transaction.Parameters.Add(ParameterType.AllowChangeStatusWhenCompletingWSJ, true);
                    transaction.Parameters.Add(ParameterType.AllowPartialDels, this.session.SystemOptions.PartialDels);
                }
                else
                {
                    transaction.Parameters.Add(ParameterType.Status, WorksOrder.StatusEnum.NotSet);
                    transaction.Parameters.Add(ParameterType.AllowChangeStatusWhenCompletingWSJ, false);
                    transaction.Parameters.Add(ParameterType.AllowPartialDels, this.session.SystemOptions.PartialDels);
                }

                transaction.Parameters.Add(ParameterType.SerializedAttachedDocuments, this.SaveAttachedDocuments(this.State.WorkshopJobDocuments, this.State.JobNo));
                transaction.Parameters.Add(ParameterType.CreateItemWithZeroStockLevel, this.session.MobileSystemOptions.CreateWSJInItemDepot);
            }

            this.session.SaveTransaction(transaction);

            // Supplier recall completion is queued after the header, so it follows it in the
            // transaction queue.
            this.DoCompleteSupplierRecallTransaction();

            this.State.Job.FitterComplete = this.State.Complete;
            this.session.DBData.Save(this.State.Job);

            if (this.session.IsOffice)
            {
                this.State.Job.Items[0].MeterReading = this.State.NewMeterReading;
                this.session.DBData.Save(this.State.Job.Items.SingleOrDefault() ?? throw new NullReferenceException("Null Job Item"));
            }

            return true;
        }

        protected void SaveAllocations()
        {
            // New editable allocations are sent only when their quantity is above zero. A
            // zero-quantity new line is dropped silently.
            foreach (var allocation in this.State.Allocations.Where(x => x.ReadOnly == false && x.Quantity > 0))
            {
                this.SaveAllocation(allocation);
            }

            // Server allocations whose quantity was edited are deleted when both quantity and
            // to-follow are zero and amended otherwise. For example, 3 changed to 0 with nothing
            // to follow is deleted, and 3 changed to 1 is amended.
            foreach (var allocation in this.State.Allocations.Where(x => x.ReadOnly == true && x.QuantityUpdated))
            {
                if (allocation.ToFollow == 0 && allocation.Quantity == 0)
                {
                    this.DeleteAllocation(allocation);
                }
                else
                {
                    this.UpdateAllocation(allocation);
                }
            }
        }

        /// <summary>
        /// Fetches the approved parts for the selected item when online, stores their extra
        /// barcodes, and replaces Parts. A failed call leaves Parts unchanged, while offline
        /// sessions clear Parts and persist the empty list.
        /// </summary>
        public void GetApprovedPartsForAllocation()
        {
            if (this.session.Online)
            {
                var parameters = new ApprovedPartsParameters
                {
                    StockItemNo = this.State.SelectedItem.ItemNo
                };

                var result = this.session.ExecuteTransaction(TransactionType.LookUpApprovedPartsForStockItemInspectingWorkshop, parameters);

                if (result != null && result.Success && !string.IsNullOrWhiteSpace(result.DataString))
                {
                    var listOfApprovedPartsResults = JsonConvert.DeserializeObject<List<ApprovedPartsResult>>(result.DataString);

                    foreach (var item in listOfApprovedPartsResults)
                    {
                        this.SaveMultipleBarcodes(item);
                    }

                    this.State.Parts = listOfApprovedPartsResults;
                }
                else
                {
                    return;
                }
            }
            else
            {
                this.State.Parts = new List<ApprovedPartsResult>();
                this.SaveState();
            }
        }

        /// <summary>
        /// Stores each extra barcode of a part as a barcode row for its item number, so
        /// SearchForItem can match scanned codes. Parts without extra barcodes write nothing.
        /// </summary>
        private void SaveMultipleBarcodes(ApprovedPartsResult item)
        {
            List<Barcode> barcodes = new List<Barcode>();

            if (item?.MultipleBarcode?.Count > 0)
            {
                foreach (var bar in item.MultipleBarcode)
                {
                    Barcode barcode = new Barcode
                    {
                        ItemNo = item.ItemNo,
                        BarcodeNo = bar
                    };

                    barcodes.Add(barcode);
                }

                this.session.DBData.Flush(barcodes);
            }
        }

        /// <summary>
        /// Queues one allocate transaction and writes a matching local allocation record keyed by
        /// NewRecId. The parent item must already be in the app table, which SaveState fills, or
        /// First throws.
        /// </summary>
        private void SaveAllocation(JobWizardFormStateAllocation allocation)
        {
            var item = this.session.DBApp.GetTable<JobWizardFormStateItem>().First(x => x.InspRecId == allocation.ParentRecId);

            var transaction = new Transaction(TransactionType.AllocateItemToJob);
            transaction.Parameters.Add(ParameterType.IssueNo, this.State.JobNo);
            transaction.Parameters.Add(ParameterType.TQty, allocation.Quantity);
            transaction.Parameters.Add(ParameterType.RecordId, string.Empty);
            transaction.Parameters.Add(ParameterType.Username, this.session.Userlicence.Username);
            transaction.Parameters.Add(ParameterType.Recharge, allocation.Recharge);
            transaction.Parameters.Add(ParameterType.ParentRECID, item.InspRecId);
            transaction.Parameters.Add(ParameterType.OverrideStockShortage, allocation.OverrideShortage);
            transaction.Parameters.Add(ParameterType.NewRECID, allocation.NewRecId);
            transaction.Parameters.Add(ParameterType.BackOrder, allocation.BackOrder);
            transaction.Parameters.Add(ParameterType.IsItemCollection, allocation.AllocationType == WorksOrderAllocation.TypeEnum.Item);
            // Supplier and buying price are sent only for back orders. Other allocations send an
            // empty supplier and 0.
            transaction.Parameters.Add(ParameterType.Supplier, allocation.BackOrder ? allocation.Supplier : string.Empty);
            transaction.Parameters.Add(ParameterType.BuyingPrice, allocation.BackOrder ? allocation.Price : 0);

            // Manual charges and item collections go as manual charges to the job's depot with the
            // description as notes. Labour goes under the username to the job's depot, and stock
            // goes to the session depot.
            if (allocation.AllocationType == WorksOrderAllocation.TypeEnum.ManualCharge || allocation.AllocationType == WorksOrderAllocation.TypeEnum.Item)
            {
                transaction.Parameters.Add(ParameterType.ItemNo, string.Empty);
                transaction.Parameters.Add(ParameterType.Type, WorksOrderAllocation.TypeEnum.ManualCharge);
                transaction.Parameters.Add(ParameterType.IssueToDepot, this.State.Job.Depot);
                transaction.Parameters.Add(ParameterType.Notes, allocation.ItemDesc);
            }
            else if (allocation.AllocationType == WorksOrderAllocation.TypeEnum.Labour)
            {
                transaction.Parameters.Add(ParameterType.ItemNo, this.session.Userlicence.Username);
                transaction.Parameters.Add(ParameterType.Type, WorksOrderAllocation.TypeEnum.Labour);
                transaction.Parameters.Add(ParameterType.IssueToDepot, this.State.Job.Depot);
                transaction.Parameters.Add(ParameterType.Notes, string.Empty);
            }
            else
            {
                transaction.Parameters.Add(ParameterType.ItemNo, allocation.ItemNo);
                transaction.Parameters.Add(ParameterType.Type, WorksOrderAllocation.TypeEnum.Stock);
                transaction.Parameters.Add(ParameterType.IssueToDepot, this.session.Depot);
                transaction.Parameters.Add(ParameterType.Notes, string.Empty);
            }

            this.session.SaveTransaction(transaction);

            // The local copy is created as not issued and on the job sheet, so the job shows the
            // allocation before the server replies.
            var worksOrderAllocation = new WorksOrderAllocation();
            worksOrderAllocation.Issued = false;
            worksOrderAllocation.Status = WorksOrderAllocation.StatusEnum.OnJobSheet;
            worksOrderAllocation.Qty = allocation.Quantity;
            worksOrderAllocation.IsRechargeable = allocation.Recharge;
            worksOrderAllocation.JobNo = this.State.JobNo;

            if (allocation.AllocationType == WorksOrderAllocation.TypeEnum.ManualCharge || allocation.AllocationType == WorksOrderAllocation.TypeEnum.Item)
            {
                worksOrderAllocation.Depot = this.State.Job.Depot;
                worksOrderAllocation.ItemNo = string.Empty;
                worksOrderAllocation.Description = allocation.ItemNo;
                worksOrderAllocation.Type = WorksOrderAllocation.TypeEnum.ManualCharge;
            }
            else if (allocation.AllocationType == WorksOrderAllocation.TypeEnum.Labour)
            {
                worksOrderAllocation.Depot = this.State.Job.Depot;
                worksOrderAllocation.ItemNo = worksOrderAllocation.ItemNo;
                worksOrderAllocation.Description = allocation.ItemNo;
                worksOrderAllocation.Type = WorksOrderAllocation.TypeEnum.Labour;
            }
            else
            {
                worksOrderAllocation.Depot = this.session.Depot;
                worksOrderAllocation.ItemNo = allocation.ItemNo;
                worksOrderAllocation.Description = allocation.ItemDesc;
                worksOrderAllocation.Type = WorksOrderAllocation.TypeEnum.Stock;
            }

            worksOrderAllocation.InspRECID = allocation.NewRecId;
            worksOrderAllocation.InspPARITEM = item.InspRecId;
            this.session.DBData.Save(worksOrderAllocation);
        }

        /// <summary>
        /// Queues an amend for an existing server allocation with its new quantity and to-follow
        /// amount, then updates the local copy's quantity if one exists.
        /// </summary>
        private void UpdateAllocation(JobWizardFormStateAllocation allocation)
        {
            var transaction = new Transaction(TransactionType.AmendAllocationToJob);
            transaction.Parameters.Add(ParameterType.RecordId, allocation.RecId);
            transaction.Parameters.Add(ParameterType.IssueNo, this.State.JobNo);
            transaction.Parameters.Add(ParameterType.AllocationItemNo, allocation.ItemNo);
            transaction.Parameters.Add(ParameterType.AllocationType, (int)allocation.AllocationType);
            transaction.Parameters.Add(ParameterType.TQty, allocation.Quantity);
            transaction.Parameters.Add(ParameterType.ToFollowQty, allocation.ToFollow);
            transaction.Parameters.Add(ParameterType.IssueToDepot, allocation.Depot);
            transaction.Parameters.Add(ParameterType.Username, this.session.Userlicence.Username);
            this.session.SaveTransaction(transaction);

            var worksOrderAllocation = this.session.DBData.GetTable<WorksOrderAllocation>().Where(x => x.InspRECID == allocation.RecId).FirstOrDefault();

            if (worksOrderAllocation != null)
            {
                worksOrderAllocation.Qty = allocation.Quantity;
                this.session.DBData.Save(worksOrderAllocation);
            }
        }

        /// <summary>
        /// Queues a delete for an existing server allocation and removes its local copy if one
        /// exists.
        /// </summary>
        private void DeleteAllocation(JobWizardFormStateAllocation allocation)
        {
            var transaction = new Transaction(TransactionType.DeleteAllocationFromJob);
            transaction.Parameters.Add(ParameterType.RecordId, allocation.RecId);
            transaction.Parameters.Add(ParameterType.IssueNo, this.State.JobNo);
            transaction.Parameters.Add(ParameterType.AllocationItemNo, allocation.ItemNo);
            transaction.Parameters.Add(ParameterType.AllocationType, (int)allocation.AllocationType);
            transaction.Parameters.Add(ParameterType.IssueToDepot, allocation.Depot);
            transaction.Parameters.Add(ParameterType.Username, this.session.Userlicence.Username);
            this.session.SaveTransaction(transaction);

            var worksOrderAllocation = this.session.DBData.GetTable<WorksOrderAllocation>().Where(x => x.InspRECID == allocation.RecId).FirstOrDefault();

            if (worksOrderAllocation != null)
            {
                this.session.DBData.Delete(worksOrderAllocation);
            }
        }

        /// <summary>
        /// Turns each item's labour into labour allocations for the current user. The per-entry
        /// list is used when the timer is disabled on corporate sessions, and the single labour
        /// total is used otherwise.
        /// </summary>
        protected void SaveLabour()
        {
            foreach (var item in this.State.Items)
            {
                if (this.session.MobileSystemOptions.DisableWorkshopTimerFacility && this.session.IsCorporate)
                {
                    foreach (var labour in item.ListOfLabour)
                    {
                        // An entry is skipped when State.Allocations already holds a labour
                        // allocation for this item, user and exact quantity. For example, a second
                        // 1.5 entry is not sent if a 1.5 labour allocation already exists.
                        if (labour.LabourValue > 0 && !this.State.Allocations.Any(a => a.ParentRecId == item.InspRecId && a.ItemNo == this.session.Userlicence.Username && a.Quantity == labour.LabourValue && a.AllocationType == WorksOrderAllocation.TypeEnum.Labour))
                        {
                            var allocation = new JobWizardFormStateAllocation
                            {
                                ParentRecId = item.InspRecId,
                                NewRecId = Support.GetDummyRecId(this.session.AppSettings.ProductType),
                                ItemNo = this.session.Userlicence.Username,
                                Quantity = labour.LabourValue,
                                Recharge = labour.Recharge,
                                AllocationType = WorksOrderAllocation.TypeEnum.Labour
                            };

                            this.SaveAllocation(allocation);
                        }
                    }
                }
                else
                {
                    // Only a positive labour total is sent, and the same duplicate check against
                    // existing allocations applies.
                    if (item.Labour > 0 && !this.State.Allocations.Any(a => a.ParentRecId == item.InspRecId && a.ItemNo == this.session.Userlicence.Username && a.Quantity == item.Labour && a.AllocationType == WorksOrderAllocation.TypeEnum.Labour))
                    {
                        var allocation = new JobWizardFormStateAllocation
                        {
                            ParentRecId = item.InspRecId,
                            NewRecId = Support.GetDummyRecId(this.session.AppSettings.ProductType),
                            ItemNo = this.session.Userlicence.Username,
                            Quantity = item.Labour,
                            Recharge = item.RechargeLabour,
                            AllocationType = WorksOrderAllocation.TypeEnum.Labour
                        };

                        this.SaveAllocation(allocation);
                    }
                }
            }

            // An incomplete Office job keeps its labour on the job, so LoadJob can restore it as
            // OldLabour and Recharge when the job is resumed.
            if (!this.State.Complete && this.session.AppSettings.ProductType == ElsaRaProductVersionEnum.Office)
            {
                this.State.Job.OldLabour = this.State.Labour;
                this.State.Job.Recharge = this.State.RechargeLabour;
            }
        }

        /// <summary>
        /// Saves one signature action for the employee or the customer. With two signatures, the
        /// employee action is named by username and the customer action by the typed printed name.
        /// </summary>
        private void CreateMobileAction(bool employeeSignature)
        {
            var printedName = string.Empty;

            if (!this.session.MobileSystemOptions.TwoSignatures)
            {
                printedName = this.State.PrintedName;
            }
            else
            {
                printedName = employeeSignature
                    ? this.session.Userlicence.Username
                    : this.State.PrintedName;
            }

            var workshopSignatureDetails = new Helpers.SignatureActionHelper.WorkshopSignatureDetails(employeeSignature ? this.State.EmployeeSignature : this.State.CustomerSignature, this.State.JobNo, Helpers.SignatureActionHelper.WorkshopSignatureDetails.WorkshopActionType.JobWizard, printedName, this.State.Notes, this.State.StartTime, this.State.FinishTime, employeeSignature);
            var signatureActionHelper = new Helpers.SignatureActionHelper(this.session);
            var mobileRecId = signatureActionHelper.SaveSignatureMobileAction(workshopSignatureDetails);

            // Photos are attached only to the employee signature action, using the record id that
            // action returned.
            if (employeeSignature)
            {
                this.CreateJobActionImages(mobileRecId);
            }
        }

        private void CreateJobActionImages(string mobileRecId)
        {
            // Queues an upload for each stored photo under the given action record id and then
            // deletes the photo records. Partial jobs look photos up by job number, and fresh jobs
            // use an empty job number.
            var photos = new List<Models.Photo>();

            if (this.State.PartiallyCompleted)
            {
                photos = Models.Photo.GetPhotos(this.session.DBData, this.State.Key, this.State.JobNo).ToList();
            }
            else
            {
                photos = Models.Photo.GetPhotos(this.session.DBData, this.State.Key, string.Empty).ToList();
            }

            foreach (Models.Photo photo in photos)
            {
                // The second argument is true unless images are to be preserved. Photos whose
                // stream cannot be loaded are skipped.
                var fileStream = this.imageLoader.LoadImage(photo.FileName, !this.session.MobileSystemOptions.PreserveImages);
                if (fileStream != null)
                {
                    var transaction = new Transaction(TransactionType.UploadImage)
                    {
                        Binary = fileStream,
                    };

                    transaction.Parameters.Add(ParameterType.ImageSource, 2);
                    transaction.Parameters.Add(ParameterType.ParentRECID, this.State.JobNo);
                    transaction.Parameters.Add(ParameterType.Notes, photo.Notes);
                    transaction.Parameters.Add(ParameterType.RecordId, mobileRecId);

                    this.session.SaveTransaction(transaction);
                }
            }

            // Photo records are deleted even for photos that were skipped, so they are not
            // uploaded a second time.
            Models.Photo.DeletePhotos(this.session.DBData, this.State.Key);
        }

        protected void CompleteJobAction()
        {
            // The employee action always comes first. The customer action follows only when two
            // signatures are configured.
            this.CreateMobileAction(true);

            if (this.session.MobileSystemOptions.TwoSignatures)
            {
                this.CreateMobileAction(false);
            }
        }
        /// <summary>
        /// Checks in a fixed order and stops at the first failure, raising one warning: corporate
        /// rights and group allocations, then incomplete items, untested final inspections, printed
        /// name and signatures, and finally photo count.
        /// </summary>
        public bool ValidateSave()
        {
            if (this.session.IsCorporate && !this.CanJobBeCompleted())
            {
                return false;
            }

            if (this.State.Complete)
            {
                if (this.State.Items.Any(x => !x.Complete))
                {
                    this.RaiseShowMessage(WorkshopJobMessage.CompleteAllItems);
                    return false;
                }
            }

            if (this.State.Complete && this.session.MobileSystemOptions.FinalInspection && this.session.IsCorporate)
            {
                if (this.State.FinalInspections.Any(f => f.Status == JobItemTestsEnum.Status.Untested))
                {
                    this.RaiseShowMessage(WorkshopJobMessage.FinalInspections);
                    return false;
                }
            }

            // Name and signatures are needed for full completion, and also for partial saves when
            // incomplete jobs collect signature and email.
            if (this.State.Complete || this.session.MobileSystemOptions.SignatureAndEmailForIncompleteJobs)
            {
                if (string.IsNullOrWhiteSpace(this.State.PrintedName))
                {
                    this.RaiseShowMessage(WorkshopJobMessage.PrintedName);
                    return false;
                }

                if (this.State.EmployeeSignature == null)
                {
                    this.RaiseShowMessage(WorkshopJobMessage.EmployeeSignature);
                    return false;
                }

                if (this.State.CustomerSignature == null && this.session.MobileSystemOptions.TwoSignatures)
                {
                    this.RaiseShowMessage(WorkshopJobMessage.CustomerSignature);
                    return false;
                }
            }

            if (this.State.Complete && this.session.MobileSystemOptions.CaptureItemImagesWrkShop)
            {
                var result = 0;

                if (this.State.PartiallyCompleted)
                {
                    result = Models.Photo.GetPhotos(this.session.DBData, this.State.Key, this.State.JobNo).Count();
                }
                else
                {
                    result = Models.Photo.GetPhotos(this.session.DBData, this.State.Key, string.Empty).Count();
                }

                // For example, with 3 required images and 2 photos stored, the save is refused
                // with PhotosRequired.
                if (result < this.State.RequiredImages)
                {
                    this.RaiseShowMessage(WorkshopJobMessage.PhotosRequired);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies only to a full completion when completion is required. It refuses users without
        /// completion rights and jobs that still have group allocations.
        /// </summary>
        private bool CanJobBeCompleted()
        {
            if (this.session.MobileSystemOptions.CompleteWorkshopJob && this.State.Complete)
            {
                if (this.session.ElsaRaUserOptionsCorporate.CannotCompleteWorkshop && this.State.Complete)
                {
                    this.RaiseShowMessage(WorkshopJobMessage.InsufficientUserRightsCannotCompleteWorkshop);
                    return false;
                }

                if (this.State.Allocations.Any(a => a.AllocationType == WorksOrderAllocation.TypeEnum.Group))
                {
                    this.RaiseShowMessage(WorkshopJobMessage.UnallocatedGroupAllocation);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a list of item numbers for the failed-test override. Items with no recorded
        /// result come first, and only if there are none are items with failed results listed.
        /// Non-corporate sessions and jobs with no tests give an empty string.
        /// </summary>
        public string CreateFailedTestOverride()
        {
            Logger logger = LogManager.GetCurrentClassLogger();
            logger.Info("Trace for getting the incomplete tests");
            var failedTestOverrideString = string.Empty;

            if (this.session.IsCorporate && this.State.Tests.Count > 0)
            {
                var getAllTestResults = this.session.DBData.GetTable<TestResult>();
                var failedTests = new List<TestResult>();
                var incompletedTests = new List<string>();

                foreach (var test in this.State.Tests)
                {
                    // A test counts as incomplete when no result row has its key. Otherwise its
                    // failed results are gathered.
                    if (getAllTestResults.Count(x => x.JobWizardFormStateKey == test.Key) == 0)
                    {
                        incompletedTests.Add(test.ItemNo);

                        if (this.session.MobileSystemOptions.WriteTraceCodeForIncompleteTests)
                        {
                            logger.Info("Incomplete test job recID: " + test.JobRecId);
                            logger.Info("Incomplete test job number: " + test.JobNo);
                            logger.Info("Incomplete test item number: " + test.ItemNo);
                            logger.Info("Incomplete test test code: " + test.TestCode);
                            logger.Info("Incomplete test test name: " + test.TestTitle);
                            logger.Info("Incomplete test mobile recID: " + test.MobileRecId);
                        }
                    }
                    else
                    {
                        failedTests.AddRange(getAllTestResults.Where(x => x.JobWizardFormStateKey == test.Key && x.Passed == false).ToList());
                    }
                }

                if (incompletedTests.Count > 0)
                {
                    // Each distinct item number goes on its own line after a leading line break.
                    // For example, incomplete items A, A and B give "\r\n\r\nA\r\nB" followed by
                    // the incomplete marker.
                    failedTestOverrideString = "\r\n";
                    foreach (var counterfeitItem in incompletedTests.Distinct())
                    {
                        failedTestOverrideString += "\r\n";
                        failedTestOverrideString += counterfeitItem;
                    }

                    failedTestOverrideString += "*W*";
                }
                else if (failedTests.Count > 0)
                {
                    // Failed items are listed only if the user may return failed customer
                    // equipment on labour jobs, or own equipment on supply or allocation jobs.
                    // Otherwise the string stays empty.
                    if (this.State.Job.Type == WorksOrder.TypeEnum.Labour && this.session.ElsaRaUserOptionsCorporate.UserCanReturnFailedCustEquipFromWSJ || ((this.State.Job.Type == WorksOrder.TypeEnum.Supply || this.State.Job.Type == WorksOrder.TypeEnum.Alloc) && this.session.ElsaRaUserOptionsCorporate.UserCanReturnFailedOwnEquip))
                    {
                        failedTestOverrideString = "\r\n";
                        foreach (var counterfeitItem in failedTests.Select(a => a.ItemNo).Distinct())
                        {
                            failedTestOverrideString += "\r\n";
                            failedTestOverrideString += counterfeitItem;
                        }

                        failedTestOverrideString += "*F*";
                    }
                }
            }

            return failedTestOverrideString;
        }

        /// <summary>
        /// When online, fills the job's collection address from the first search result for its
        /// account. Offline or with no results, the job is unchanged.
        /// </summary>
        public void SearchForCollectionAddress()
        {
            if (!this.session.Online)
            {
                return;
            }

            var result = this.SearchCollectionAddresses(this.State.Job.Acct);
            if (result != null && result.Count > 0)
            {
                this.State.Job.CollAddress = result[0].Adddress;
            }
        }

        public void SearchForAddressLines()
        {
            if (!this.session.Online)
            {
                return;
            }
    
            var result = this.SearchAddressLines(this.State.Job.Acct);
    
            if (result != null && result.Count > 0)
            {
                // Each missing field from the first result becomes an empty string instead of null
                // on the job.
                this.State.Job.CollAddr1 = result[0].Addr1 ?? string.Empty;
                this.State.Job.CollAddr2 = result[0].Addr2 ?? string.Empty;
                this.State.Job.CollAddr3 = result[0].Addr3 ?? string.Empty;
                this.State.Job.CollAddr4 = result[0].Addr4 ?? string.Empty;
                this.State.Job.CollAddr5 = result[0].Addr5 ?? string.Empty;
                this.State.Job.Postcode = result[0].PostCode ?? string.Empty;
                this.State.Job.CollEmail = result[0].Email ?? string.Empty;
                this.State.Job.CollContactTelephone = result[0].TelNo ?? string.Empty;
                this.State.Job.CollMobileNumber = result[0].MobileNumber ?? string.Empty;
            }
        }

        public List<CustomerCollectionAddressSearchResult> SearchCollectionAddresses(string searchText)
        {
            List<CustomerCollectionAddressSearchResult> result = null;

            var searchParam = new TextSearchParameter
            {
                SearchText = searchText,
                DepotCode = this.session.Depot
            };

            // A failed transaction or a null JSON result gives an empty list, so callers only need
            // to check the count.
            var transactionResult = this.session.ExecuteTransaction(TransactionType.SearchForCollectionAddressForWSJ, searchParam);

            if (transactionResult.Success)
            {
                result = JsonConvert.DeserializeObject<List<CustomerCollectionAddressSearchResult>>(transactionResult.DataString);
            }

            return result ?? new List<CustomerCollectionAddressSearchResult>();
        }

        public List<CustomerAddressLinesSearchResult> SearchAddressLines(string searchText)
        {
            List<CustomerAddressLinesSearchResult> result = null;

            var searchParam = new TextSearchParameter
            {
                SearchText = searchText,
                DepotCode = this.session.Depot
            };

            var transactionResult = this.session.ExecuteTransaction(TransactionType.SearchForCustomerAddressLinesForWSJ, searchParam);

            if (transactionResult.Success)
            {
                result = JsonConvert.DeserializeObject<List<CustomerAddressLinesSearchResult>>(transactionResult.DataString);
            }

            return result ?? new List<CustomerAddressLinesSearchResult>();
        }

        public List<JobWizardFormStateAllocation> GetPOParts()
        {
            return this.poHelper.GetPOParts(this.State);
        }

        public List<string> GetPOReasonList()
        {
            return this.poHelper.GetPOReasonList(this.textManager);
        }

        /// <summary>
        /// Reason 2 needs a description, an estimated cost and a quantity of at least 1, checked in
        /// that order. Any other reason needs at least one PO part. For example, quantity "0.5"
        /// returns QuantityMustBeGreaterThan0.
        /// </summary>
        public InvalidPOMessage ValidatePORequest()
        {
            if (this.State.CurrentPOReasonSelected == 2)
            {
                if (string.IsNullOrWhiteSpace(this.State.CurrentPODescription))
                {
                    return InvalidPOMessage.NoDescription;
                }

                if (string.IsNullOrWhiteSpace(this.State.CurrentPOEstimateCost))
                {
                    return InvalidPOMessage.NoEstimateCost;
                }

                if (string.IsNullOrWhiteSpace(this.State.CurrentPOQuantity))
                {
                    return InvalidPOMessage.NoQuantity;
                }

                if (this.State.CurrentPOQuantity.ConvertToDecimal() < 1)
                {
                    return InvalidPOMessage.QuantityMustBeGreaterThan0;
                }
            }
            else
            {
                if (this.GetPOParts().Count == 0)
                {
                    return InvalidPOMessage.NoPOItems;
                }
            }

            return InvalidPOMessage.Success;
        }

        public bool CreatePORequest()
        {
            // Sends the PO request through the helper for the current PO parts, reason, comment
            // and selected item. The result is mapped to a warning, and the method returns true
            // only when neither error result came back.
            var responseFromAPI = this.poHelper.CreatePORequest(this.GetPOParts(), this.State.CurrentPOReasonSelected, this.State.CurrentPOComment, this.State.CurrentManagerAway, this.State.Job.InspRECID, this.State.JobNo, this.State.IsJobCreatedInMobile, this.State.SelectedItem.ItemNo);
         
            if (responseFromAPI == POHelper.CreatePORequestEnum.CannotFindJobNo)
            {
                this.RaiseShowMessage(WorkshopJobMessage.CannotFindJob);
                return false;
            }

            if (responseFromAPI == POHelper.CreatePORequestEnum.IssueWithAPICall)
            {
                if (!string.IsNullOrWhiteSpace(this.poHelper.ErrorMessage))
                {
                    // A specific API error text is shown once and then cleared from the helper, so
                    // it does not reappear on the next attempt.
                    this.ShowCXAPIMessage.Invoke(this, new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, string.Format(Strings.UnableToCreatePO, this.poHelper.ErrorMessage)));
                    this.poHelper.ErrorMessage = string.Empty;
                }
                else
                {
                    this.RaiseShowMessage(WorkshopJobMessage.IssueWithAPICall);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// After a PO is handled, the estimate fields are cleared and the state is persisted before
        /// the screen refreshes.
        /// </summary>
        public void HandlePOResult()
        {
            this.ClearUnknownEstimateState();
            this.SaveState();
            this.RaiseFormStateChanged();
        }

        public void SetPOReason(int poReason)
        {
            this.State.CurrentPOReasonSelected = poReason;

            // Reasons 0 and 1 discard any estimate details typed earlier, while reason 2 sets a
            // fixed item number for the estimate line.
            if (poReason == 0 || poReason == 1)
            {
                this.ClearUnknownEstimateState();
            }

            if (poReason == 2)
            {
                this.State.CurrentPOItemNo = "002498S";
            }

            this.RaiseFormStateChanged();
        }

        private void ClearUnknownEstimateState()
        {
            this.State.CurrentPOItemNo = string.Empty;
            this.State.CurrentPODescription = string.Empty;
            this.State.CurrentPOEstimateCost = string.Empty;
            this.State.CurrentPOQuantity = string.Empty;
            this.State.CurrentPONotes = string.Empty;
            this.State.CurrentPOComment = string.Empty;
            this.State.CurrentManagerAway = false;
        }

        /// <summary>
        /// Looks up the supplier and buying price for each back-order part while online. Parts
        /// missing a supplier or price, or whose lookup fails, are left out and named together in
        /// one warning.
        /// </summary>
        private List<ApprovedPartsResult> GetSupplierAndPrice(List<ApprovedPartsResult> approvedPartsForBackOrder)
        {
            var approvedPartsForBackOrderWithSupplierPrice = new List<ApprovedPartsResult>();
            var errorBackOrder = new List<string>();

            if (this.session.Online)
            {
                foreach (var item in approvedPartsForBackOrder)
                {
                    var parameters = new GetSupplierAndBuyPriceParameters
                    {
                        Date = DateTime.Now,
                        Depot = this.session.Depot,
                        ItemNumber = item.ItemNo
                    };

                    var result = this.session.ExecuteTransaction(TransactionType.GetSupplierAndBuyPrice, parameters);

                    if (result.Success && !string.IsNullOrWhiteSpace(result.DataString))
                    {
                        var supplierInfo = JsonConvert.DeserializeObject<SupplierAndBuyPriceDTO>(result.DataString);
                        item.Supplier = supplierInfo.Supplier;
                        item.BuyPrice = supplierInfo.BuyPrice;

                        // Both a supplier and a nonzero price are needed. For example, a supplier
                        // with price 0 is reported and not back-ordered.
                        if (string.IsNullOrWhiteSpace(item.Supplier) || item.BuyPrice == 0)
                        {
                            errorBackOrder.Add(item.ItemNo);
                        }
                        else
                        {
                            approvedPartsForBackOrderWithSupplierPrice.Add(item);
                        }
                    }
                    else
                    {
                        errorBackOrder.Add(item.ItemNo);
                    }
                }
            }
            else
            {
                this.ShowBackOrderMessage.Invoke(this, new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, Strings.TitleUnableBackOrder, string.Format(Strings.UnableToBackOrder, string.Join(", ", errorBackOrder))));
            }

            if (errorBackOrder.Any())
            {
                this.ShowBackOrderMessage.Invoke(this, new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, Strings.TitleUnableBackOrder, string.Format(Strings.UnableToBackOrder, string.Join(", ", errorBackOrder))));
            }

            return approvedPartsForBackOrderWithSupplierPrice;
        }

        /// <summary>
        /// Fetches the current job again by number without changing State. RefreshParts uses the
        /// result to pick up new PO numbers.
        /// </summary>
        public WorksOrder RefreshWorksOrder()
        {
            return this.workshopHelper.GetJob(this.State.JobNo, false, false);
        }

        public void RefreshParts(WorksOrder newJob)
        {
            // Raises one UpdatePONumber event for each allocation of the selected item that now
            // has a PO number. A missing job or item raises nothing.
            var job = newJob?.Items?.Where(a => a.InspRECID == this.State.SelectedItemRecId)?.FirstOrDefault();

            if (job != null)
            {
                foreach (var part in job.Allocations.Where(a => !string.IsNullOrWhiteSpace(a.PONumber)))
                {
                    this.UpdatePONumber?.Invoke(this, new AddPONumberToPartEventArgs(part.InspRECID, this.State.SelectedItemRecId, part.PONumber));
                }
            }
        }

        public void RefreshPart(string partRecid, string parentRecid, string poNumber)
        {
            // Sets the PO number on the allocation matching both record ids. No match does
            // nothing.
            var part = this.State.Allocations.Where(a => a.ParentRecId == parentRecid &&
                                                         a.RecId == partRecid)?.FirstOrDefault();

            if (part != null)
            {
                part.PONumber = poNumber;
            }
        }

        /// <summary>
        /// Updates the final inspection in the array
        /// </summary>
        /// <param name="jobItemTestRecid">The unique recid</param>
        /// <param name="failed">if set to <c>true</c> [failed].</param>
        public void UpdateFinalInspection(string jobItemTestRecid, bool failed)
        {
            // Marks the matching final inspection passed or failed. ValidateSave then no longer
            // sees it as untested. An unknown id does nothing.
            var finalInspection = this.State.FinalInspections.Where(a => a.JobItemTestsRecid == jobItemTestRecid)?.FirstOrDefault();

            if (finalInspection != null)
            {
                finalInspection.Status = failed ? JobItemTestsEnum.Status.Failed : JobItemTestsEnum.Status.Passed;
            }
        }

        /// <summary>
        /// Tells listeners which tab to show after a state change. NoChange leaves the current tab.
        /// </summary>
        public class FormStateChangeEventArgs : System.EventArgs
        {
            public enum SelectTabEnum
            {
                NoChange,
                First,
                SelectItem,
                SelectParts,
                PO,
                Notes,
                Meter,
                SupplierRecalls,
                FinalInspections,
                Documents,
            }

            public FormStateChangeEventArgs(SelectTabEnum selectTab)
            {
                this.SelectTab = selectTab;
            }

            public SelectTabEnum SelectTab { get; set; }      
        }

        /// <summary>
        /// Carries the delivery email address and job number to the listener that sends the saved
        /// job by email.
        /// </summary>
        public class SendEmailEventArgs : System.EventArgs
        {
            public SendEmailEventArgs(string delEmail, string jobNo)
            {
                this.DelEmail = delEmail;
                this.JobNo = jobNo;
            }

            public string DelEmail { get; set; }

            public string JobNo { get; set; }
        }

        /// <summary>
        /// Carries the ids of a part and its parent item with its new PO number. RefreshPart takes
        /// the same three values.
        /// </summary>
        public class AddPONumberToPartEventArgs : System.EventArgs
        {
            public AddPONumberToPartEventArgs(string partRecid, string parentRecid, string poNumber)
            {
                this.PartRecid = partRecid;
                this.ParentRecid = parentRecid;
                this.PONumber = poNumber;
            }

            public string PartRecid { get; set; }

            public string ParentRecid { get; set; }

            public string PONumber { get; set; }
        }

        /// <summary>
        /// Warnings raised through ShowMessage. The view decides the text for each one.
        /// </summary>
        public enum WorkshopJobMessage
        {
            InvalidJobStatus,
            InvalidJob,
            CompleteAllItems,
            PrintedName,
            EmployeeSignature,
            CustomerSignature,
            PhotosRequired,
            InsufficientUserRightsCannotCompleteWorkshop,
            UnallocatedGroupAllocation,
            CannotFindJob,
            CannotFindSupplierInfo,
            MarkAsBackOrder,
            IssueWithAPICall,
            FinalInspections,
            MeterReadingRequired
        }

        /// <summary>
        /// Results of ValidatePORequest. Success means the request can be sent.
        /// </summary>
        public enum InvalidPOMessage
        {
            Success,
            NoPOItems,
            NoDescription,
            NoEstimateCost,
            NoQuantity,
            QuantityMustBeGreaterThan0
        }
    }
}
