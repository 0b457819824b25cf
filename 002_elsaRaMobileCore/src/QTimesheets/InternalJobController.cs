/*
 * Records an internal timesheet job against a contract, a sales order, a stock item or the
 * signed-in employee. All form input lives in one InternalJobFormState, which is loaded from the
 * app database as a single record and flushed back to it. The lookup methods resolve typed numbers
 * through helper classes and store both the key and the loaded entity on that state. When nothing
 * matches, they raise an advanced-search event instead. SaveJob writes a QTimesheetsInternalJob
 * row; a completed job is validated first and then queued as a Vouchers transaction, a signature
 * action and photo transactions. LoadJob rebuilds the form from a saved row, and State stays null
 * until Initialize, Reset or LoadJob has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SQLite;

using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;

using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.Core.Helpers;

using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Models;

using TranDataStructures = elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.Core.QTimesheets
{
    /// <summary>
    /// Holds one form state at a time and talks to the UI only through the events below; the public
    /// methods read or replace State.
    /// </summary>
    public class InternalJobController : IContractSearch, IItemSearch, IOrderSearch
    {
        private Session session;
        /// <summary>
        /// All four helpers share the session passed to the constructor, so lookups run against the
        /// same stores that SaveJob writes to.
        /// </summary>
        private ContractHelper contractHelper;
        private ItemHelper itemHelper;
        private CostGroupHelper costGroupHelper;
        private OrderHelper salesOrderHelper;

        /// <summary>
        /// Used only by SaveActionImages to read photo files into byte buffers.
        /// </summary>
        private IImageLoader imageLoader;

        /// <summary>
        /// Raised after mutations the view must redraw; Initialize and SaveState do not raise it.
        /// </summary>
        public event EventHandler FormStateChanged;
        /// <summary>
        /// The advanced-search events fire only when a direct lookup returns null, and they carry
        /// the text the user typed.
        /// </summary>
        public event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchContract;
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;
        public event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchCostGroup;
        public event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchOrder;

        /// <summary>
        /// Only validation uses this, and it reports just the first rule that fails.
        /// </summary>
        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        /// <summary>
        /// Null until Initialize, Reset or LoadJob assigns it, and nearly every member dereferences
        /// it.
        /// </summary>
        public InternalJobFormState State { get; private set; }
        public Contract Contract { get { return State.Contract; } }
        public Order Order { get { return State.SalesOrder; } }
        /// <summary>
        /// These flags test the loaded entity, not the stored number, so a key whose record failed
        /// to load still reads as not loaded.
        /// </summary>
        public bool ContractLoaded { get { return State.Contract != null; } }
        public bool OrderLoaded { get { return State.SalesOrder != null; } }

        public InternalJobController(Session session, IImageLoader imageLoader)
        {
            this.session = session;
            this.contractHelper = new ContractHelper(this.session);
            this.costGroupHelper = new CostGroupHelper(this.session);
            // The item helper comes from a factory on the session rather than from a direct
            // constructor call like the other three.
            this.itemHelper = ItemHelper.GetProductSpecificInstance(this.session);
            this.salesOrderHelper = new OrderHelper(this.session);

            this.imageLoader = imageLoader;
        }

        /// <summary>
        /// Restores the persisted form so an unfinished job survives a restart, then reloads the
        /// entity objects from their stored keys.
        /// </summary>
        public void Initialize()
        {
            this.State = session.DBApp.LoadSingle<InternalJobFormState>();
            // The entity properties carry SQLite-net's Ignore attribute and are never stored, so
            // they must be rebuilt from ContNo, ItemNo, CostGroupCode and SalesOrderNo.
            this.PopulateStateEntities();
        }

        /// <summary>
        /// Writes State as the single stored record; it raises no event, and the caller decides
        /// when to persist.
        /// </summary>
        public void SaveState()
        {
            this.session.DBApp.FlushSingle(this.State);
        }

        /// <summary>
        /// Public so that outside callers can trigger the same notification; with no handler
        /// attached it does nothing.
        /// </summary>
        public void RaiseFormStateChanged()
        {
            if (this.FormStateChanged != null)
            {
                this.FormStateChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// The new state's constructor sets ContNo, ItemNo and CostGroupCode to empty and Cost to
        /// "0". Nothing is persisted here; the stored record changes only on SaveState.
        /// </summary>
        public void Reset()
        {
            this.State = new InternalJobFormState();
            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// SetJobType casts its int straight to JobTypeEnum, so if a caller passes an index into
        /// this array, this order has to match the enum's values.
        /// </summary>
        public string[] GetJobTypes()
        {
            return new string[] { Strings.Contract, Strings.SalesOrder, Strings.Item, Strings.Employee };
        }

        /// <summary>
        /// There is no range check, so an int outside the enum is stored as-is. It then matches no
        /// case in Validate or SetTypeArgs, and TranslateJobType returns 0 for it.
        /// </summary>
        public void SetJobType(int jobType)
        {
            //set to what the value is
            this.State.JobType = (QTimesheetsInternalJob.JobTypeEnum)jobType;

            // An employee job needs no lookup: the target is the logged-in user, and the state
            // moves straight to TargetLoaded.
            if (this.State.JobType == QTimesheetsInternalJob.JobTypeEnum.Employee)
            {
                this.State.Employee = session.Userlicence.Username;
                this.SetupHourlyJob();
            }

            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// Returns true and updates state only when the helper finds the contract. Otherwise state
        /// is left as it was and the typed text goes to the advanced search.
        /// </summary>
        public bool SearchForContract(string contNo)
        {
            bool contractLoaded = false;

            var contract = this.contractHelper.GetContract(contNo);
            //make sure it exists
            if (contract != null)
            {
                contractLoaded = true;

                //set contract
                this.State.ContNo = contract.ContNo;
                this.State.Contract = contract;
                this.State.State = InternalJobFormState.StateEnum.TargetLoaded;

                this.RaiseFormStateChanged();
            }
            else
            {
                this.RaiseShowAdvancedSearchContract(contNo);
            }

            return contractLoaded;
        }

        /// <summary>
        /// Same pattern as SearchForContract: it stores the record's own order number and entity,
        /// or asks the UI for an advanced search.
        /// </summary>
        public bool SearchForOrder(string orderNo)
        {
            bool orderLoaded = false;

            var order = this.salesOrderHelper.GetOrder(orderNo);

            if (order != null)
            {
                orderLoaded = true;

                this.State.SalesOrderNo = order.OrderNo;
                this.State.SalesOrder = order;
                this.State.State = InternalJobFormState.StateEnum.TargetLoaded;

                this.RaiseFormStateChanged();
            }
            else
            {
                this.RaiseShowAdvancedSearchOrder(orderNo);
            }

            return orderLoaded;
        }

        /// <summary>
        /// The lookup always uses the barcode identifier. Besides the item number and entity, the
        /// item's RecId is kept in inspItemRecid.
        /// </summary>
        public bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            bool itemLoaded = false;

            StockItem item = this.itemHelper.GetItem(itemNo, StockItemIdentifierEnum.Barcode, false);
            //make sure it exists
            if (item != null)
            {
                itemLoaded = true;

                this.State.ItemNo = item.ItemNo;
                this.State.Item = item;
                this.State.inspItemRecid = item.RecId;

                // Item jobs are timed like employee jobs: item validation needs a stopped timer
                // and GetHours counts their time.
                this.SetupHourlyJob();

                this.RaiseFormStateChanged();
            }
            else
            {
                this.RaiseShowAdvancedSearchItem(itemNo);
            }

            return itemLoaded;
        }

        /// <summary>
        /// The lookup passes TranslateJobType's number, so JobType should be set before a cost
        /// group is searched. On success the state moves to GroupLoaded.
        /// </summary>
        public bool SearchForCostGroup(string code)
        {
            bool costLoaded = false;

            var cost = this.costGroupHelper.GetCostGroup(code, this.TranslateJobType());
            if (cost != null)
            {
                costLoaded = true;

                this.State.CostGroupCode = cost.Code;
                this.State.CostGroup = cost;
                this.State.State = InternalJobFormState.StateEnum.GroupLoaded;

                this.RaiseFormStateChanged();
            }
            else
            {
                this.RaiseShowAdvancedSearchCostGroup(code);
            }

            return costLoaded;
        }

        /// <summary>
        /// With complete false, this saves a draft without validation or a transaction. With
        /// complete true, a failed rule returns false with a message and writes nothing. Every path
        /// that saves ends in Reset and returns true.
        /// </summary>
        public bool SaveJob(bool complete)
        {
            if (complete)
            {
                //validate the jobs
                if (this.Validate() == false)
                    return false;
            }

            //save persistent model
            QTimesheetsInternalJob job = new QTimesheetsInternalJob();
            //check loaded
            if (this.State.JobKey != null)
            {
                job = this.session.DBData.LoadSingle<QTimesheetsInternalJob>(this.State.JobKey);
            }


            // The date is always today, even when an older job is reloaded and saved.
            job.Date = DateTime.Today;
            job.CostGroup = this.State.CostGroupCode;
            // For completed contract or order jobs the text has already passed double.TryParse;
            // drafts and other types are not checked here.
            job.Cost = this.State.Cost.ConvertToDouble();
            job.Notes = this.State.Notes;
            job.Signature = this.State.Signature;

            job.ContNo = this.State.ContNo;
            job.SalesOrderNo = this.State.SalesOrderNo;
            job.JobType = this.State.JobType;
            job.ItemNo = this.State.ItemNo;
            job.Employee = this.State.Employee;
            job.StartTime = this.State.StartTime;
            job.EndTime = this.State.EndTime;

            job.Username = this.session.Userlicence.Username;
            // LoadJob reads this flag to choose between the Completed and CostDetails states.
            job.Complete = complete;

            //save
            this.session.DBData.Save(job);

            // The transaction is built only after the job row is saved, so if CreateTransaction
            // throws, the row is already stored as complete and Reset is skipped.
            if (complete)
            {
                //try save the transaction
                this.CreateTransaction();
            }

            //reset
            this.Reset();
            return true;
        }

        /// <summary>
        /// Each call overwrites StartTime, so pressing start again restarts the timing; EndTime is
        /// not cleared.
        /// </summary>
        public void StartJob()
        {
            this.State.TimeState = InternalJobFormState.TimeStateEnum.Started;
            this.State.StartTime = DateTime.Now;
            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// Stopped is the time state that item and employee validation require.
        /// </summary>
        public void StopJob()
        {
            this.State.TimeState = InternalJobFormState.TimeStateEnum.Stopped;
            this.State.EndTime = DateTime.Now;
            this.RaiseFormStateChanged();
        }

        /// <summary>
        /// Reset runs first, so an unknown key leaves an empty form, and Reset has already raised
        /// FormStateChanged.
        /// </summary>
        public void LoadJob(string jobKey)
        {
            //reset
            this.Reset();

            //get the job
            var job = this.session.DBData.GetTable<QTimesheetsInternalJob>().Where(x => x.Key == jobKey).FirstOrDefault();
            if (job != null)
            {
                //grab keys
                this.State.JobKey = jobKey;
                // JobType is restored before PopulateStateEntities runs, because the cost group
                // lookup depends on it.
                this.State.JobType = job.JobType;

                this.State.ContNo = job.ContNo;
                this.State.SalesOrderNo = job.SalesOrderNo;

                this.State.ItemNo = job.ItemNo;
                this.State.Employee = job.Employee;

                //basic fields
                this.State.CostGroupCode = job.CostGroup;
                // The number goes back to text for the form, for example 12.5 becomes "12.5" under
                // the current culture.
                this.State.Cost = job.Cost.ToString();
                this.State.StartTime = job.StartTime;
                this.State.EndTime = job.EndTime;
                this.State.Notes = job.Notes;
                this.State.Signature = job.Signature;

                //set the uistate
                if (this.State.EndTime != DateTime.MinValue)
                {
                    this.State.TimeState = InternalJobFormState.TimeStateEnum.Stopped;
                }
                else if (this.State.StartTime != DateTime.MinValue)
                {
                    this.State.TimeState = InternalJobFormState.TimeStateEnum.Started;
                }
                else
                {
                    this.State.TimeState = InternalJobFormState.TimeStateEnum.Intial;
                }

                // An incomplete job always reopens at CostDetails, whichever fields were filled
                // in.
                if (job.Complete)
                {
                    //set state
                    this.State.State = InternalJobFormState.StateEnum.Completed;
                }
                else
                {
                    //set state
                    this.State.State = InternalJobFormState.StateEnum.CostDetails;
                }

                //populate entities
                this.PopulateStateEntities();

                this.RaiseFormStateChanged();
            }
        }

        #region Event Raisers

        /// <summary>
        /// Passes the typed text unchanged with a fixed SearchFilter of 1, as the order and item
        /// raisers also do.
        /// </summary>
        private void RaiseShowAdvancedSearchContract(string searchText)
        {
            if (this.ShowAdvancedSearchContract != null)
            {
                var args = new ShowAdvancedSearchEventArgs();
                args.SearchText = searchText;
                args.SearchFilter = 1;

                this.ShowAdvancedSearchContract(this, args);
            }
        }

        private void RaiseShowAdvancedSearchOrder(string searchText)
        {
            if (this.ShowAdvancedSearchOrder != null)
            {
                var args = new ShowAdvancedSearchEventArgs();
                args.SearchText = searchText;
                args.SearchFilter = 1;

                this.ShowAdvancedSearchOrder(this, args);
            }
        }

        private void RaiseShowAdvancedSearchItem(string itemNo)
        {
            if (this.ShowAdvancedSearchItem != null)
            {
                var args = new ShowAdvancedStockItemSearchEventArgs();
                args.SearchText = itemNo;
                args.SearchFilter = 1;

                this.ShowAdvancedSearchItem(this, args);
            }
        }

        /// <summary>
        /// Unlike the other raisers, this one passes the job type's number as the filter.
        /// </summary>
        private void RaiseShowAdvancedSearchCostGroup(string code)
        {
            if (this.ShowAdvancedSearchCostGroup != null)
            {
                //adjust for search
                if (code == "")
                    code = "%";

                var args = new ShowAdvancedSearchEventArgs();
                args.SearchText = code;
                args.SearchFilter = this.TranslateJobType();

                this.ShowAdvancedSearchCostGroup(this, args);
            }
        }

        /// <summary>
        /// Every caller in this class passes an empty title and the Warning type.
        /// </summary>
        private void RaiseShowMessage(ShowMessageEventArgsBase.MessageType messageType, string title, string message)
        {
            if (this.ShowMessage != null)
            {
                var args = new ShowMessageEventArgs(messageType, title, message);

                this.ShowMessage(this, args);
            }
        }

        #endregion

        #region validation

        /// <summary>
        /// The type-specific check runs first, then a signature is required for every type. Each
        /// failure raises one warning and stops. An unrecognised job type matches no case, so valid
        /// stays true.
        /// </summary>
        private bool Validate()
        {
            bool valid = true;
            //a job type must be selected
            //contract, order, cogs, signed
            switch (this.State.JobType)
            {
                case QTimesheetsInternalJob.JobTypeEnum.Contract:
                    valid = this.ValidateContractJob();
                    break;
                case QTimesheetsInternalJob.JobTypeEnum.SalesOrder:
                    valid = this.ValidateSalesOrderJob();
                    break;
                case QTimesheetsInternalJob.JobTypeEnum.Item:
                    valid = this.ValidateItemJob();
                    break;
                case QTimesheetsInternalJob.JobTypeEnum.Employee:
                    valid = this.ValidateEmployeeJob();
                    break;
            }

            //return if failed
            if (valid == false)
                return false;

            // Only null counts as unsigned; an empty byte array passes.
            if (this.State.Signature == null)
            {
                string msg = string.Format(Strings.EntityRequired, Strings.Signature);
                this.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, msg);

                return false;
            }

            return true;
        }

        private bool ValidateContractJob()
        {
            if (string.IsNullOrEmpty(this.State.ContNo))
            {
                string msg = string.Format(Strings.EntityRequired, Strings.Contract);
                this.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, msg);

                return false;
            }

            return this.ValidateContractOrOrder();
        }

        private bool ValidateSalesOrderJob()
        {
            if (string.IsNullOrEmpty(this.State.SalesOrderNo))
            {
                string msg = string.Format(Strings.EntityRequired, Strings.Order);
                this.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, msg);

                return false;
            }

            return this.ValidateContractOrOrder();
        }

        /// <summary>
        /// Cost is checked only for contract and order jobs. "" gives the required message, "abc"
        /// the numeric one, and "-3" passes because no range is checked; TryParse uses the current
        /// culture.
        /// </summary>
        private bool ValidateContractOrOrder()
        {
            double val;

            if (string.IsNullOrEmpty(this.State.Cost))
            {
                string msg = string.Format(Strings.EntityRequired, Strings.Cost);
                this.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, msg);

                return false;
            }
            if (double.TryParse(this.State.Cost, out val) == false)
            {
                string msg = string.Format(Strings.EntityMustBeNumeric, Strings.Cost);
                this.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, msg);

                return false;
            }

            return true;
        }

        /// <summary>
        /// An item job needs an item and a stopped timer; its cost text is not checked.
        /// </summary>
        private bool ValidateItemJob()
        {
            if (string.IsNullOrEmpty(this.State.ItemNo))
            {
                string msg = string.Format(Strings.EntityRequired, Strings.Item);
                this.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, msg);

                return false;
            }
            if (this.State.TimeState != InternalJobFormState.TimeStateEnum.Stopped)
            {
                string msg = string.Format(Strings.EntityRequired, Strings.Hours);
                this.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, msg);

                return false;
            }

            return true;
        }

        /// <summary>
        /// An employee job checks only the timer, because SetJobType already filled in the employee
        /// from the login.
        /// </summary>
        private bool ValidateEmployeeJob()
        {
            if (this.State.TimeState != InternalJobFormState.TimeStateEnum.Stopped)
            {
                string msg = string.Format(Strings.EntityRequired, Strings.Hours);
                this.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, msg);

                return false;
            }

            return true;
        }

        #endregion

        #region misc

        /// <summary>
        /// Shared by employee selection and item lookup; it only moves the form to TargetLoaded.
        /// </summary>
        private void SetupHourlyJob()
        {
            //update state
            this.State.State = InternalJobFormState.StateEnum.TargetLoaded;
        }

        /// <summary>
        /// Each entity is reloaded only when its key is non-empty. Entities whose key is empty keep
        /// their current value, which is null on a fresh state.
        /// </summary>
        private void PopulateStateEntities()
        {
            if (!string.IsNullOrEmpty(this.State.ContNo))
            {
                this.State.Contract = this.contractHelper.GetContract(this.State.ContNo, true);
            }
            if (!string.IsNullOrEmpty(this.State.ItemNo))
            {
                this.State.Item = this.itemHelper.LoadItemFromDb(this.State.ItemNo);
            }
            if (!string.IsNullOrEmpty(this.State.CostGroupCode))
            {
                this.State.CostGroup = this.costGroupHelper.GetCostGroup(this.State.CostGroupCode, this.TranslateJobType(), true);
            }
            if (!string.IsNullOrEmpty(this.State.SalesOrderNo))
            {
                this.State.SalesOrder = this.salesOrderHelper.GetOrder(this.State.SalesOrderNo, true);
            }
        }

        /// <summary>
        /// The mapping is SalesOrder 1, Item 2, Employee 3; Contract and any other value fall to 0.
        /// The same number feeds both the cost group lookup and its advanced-search filter.
        /// </summary>
        private int TranslateJobType()
        {
            switch (this.State.JobType)
            {
                case QTimesheetsInternalJob.JobTypeEnum.SalesOrder:
                    return 1;
                case QTimesheetsInternalJob.JobTypeEnum.Item:
                    return 2;
                case QTimesheetsInternalJob.JobTypeEnum.Employee:
                    return 3;
                default:
                    return 0;
            }
        }

        #endregion

        /// <summary>
        /// Adds four parameters that depend on the job type. Contract and sales order jobs use the
        /// current time for both dates, while item and employee jobs use the recorded start and
        /// end. The param_ContNo slot carries whichever identifier fits the type: contract number,
        /// employee name, item number or order number.
        /// </summary>
        private void SetTypeArgs(TranDataStructures.Transaction tran)
        {
            switch (this.State.JobType)
            {
                case QTimesheetsInternalJob.JobTypeEnum.Contract:

                    //Stock Actions
                    tran.Parameters.Add(ParameterType.param_StockActionType, 2);
                    tran.Parameters.Add(ParameterType.param_ActionDate, DateTime.Now);
                    tran.Parameters.Add(ParameterType.param_DateOut, DateTime.Now);
                    tran.Parameters.Add(ParameterType.param_ContNo, this.State.ContNo);
                    break;

                case QTimesheetsInternalJob.JobTypeEnum.Employee:


                    tran.Parameters.Add(ParameterType.param_StockActionType, 4);
                    tran.Parameters.Add(ParameterType.param_ActionDate, this.State.StartTime);
                    tran.Parameters.Add(ParameterType.param_DateOut, this.State.EndTime);
                    tran.Parameters.Add(ParameterType.param_ContNo, this.State.Employee);
                    break;

                case QTimesheetsInternalJob.JobTypeEnum.Item:

                    tran.Parameters.Add(ParameterType.param_StockActionType, 3);
                    tran.Parameters.Add(ParameterType.param_ActionDate, this.State.StartTime);
                    tran.Parameters.Add(ParameterType.param_DateOut, this.State.EndTime);
                    tran.Parameters.Add(ParameterType.param_ContNo, this.State.ItemNo);
                    break;

                case QTimesheetsInternalJob.JobTypeEnum.SalesOrder:

                    //Stock Actions
                    tran.Parameters.Add(ParameterType.param_StockActionType, 5);
                    tran.Parameters.Add(ParameterType.param_ActionDate, DateTime.Now);
                    tran.Parameters.Add(ParameterType.param_DateOut, DateTime.Now);
                    tran.Parameters.Add(ParameterType.param_ContNo, this.State.SalesOrderNo);
                    break;
            }
        }

        /// <summary>
        /// Builds one Vouchers transaction with hours, labour cost and cost group, and zeros for
        /// the other figures. The same rec id from Support.GetDummyRecId is then handed to
        /// SaveAction for the timesheet signature details.
        /// </summary>
        private void CreateTransaction()
        {
            var dummyRecId = Support.GetDummyRecId(session.AppSettings.ProductType);

            //timesheet transaction
            var tran = new TranDataStructures.Transaction(TransactionType.Vouchers);
            tran.Parameters.Add(ParameterType.param_DriverNo, string.Empty); //driver no
            tran.Parameters.Add(ParameterType.param_ReturnDateOut, DateTime.Today); //date
            // GetHours is non-zero only for item and employee jobs.
            tran.Parameters.Add(ParameterType.param_Lhrs, this.GetHours()); //hours
            tran.Parameters.Add(ParameterType.param_Dhrs, 0); //jobs
            tran.Parameters.Add(ParameterType.param_Plantd, 0); //pt
            tran.Parameters.Add(ParameterType.param_Miles, 0); //miles
            tran.Parameters.Add(ParameterType.param_Expenses, 0); //expenses
            tran.Parameters.Add(ParameterType.param_Fuel, 0); //fuel
            tran.Parameters.Add(ParameterType.param_Username, this.session.Userlicence.Username);
            tran.Parameters.Add(ParameterType.param_StockReturnFuel, 0); //stock charge
            tran.Parameters.Add(ParameterType.param_StockReturnMiles, 0); //stock charge
            tran.Parameters.Add(ParameterType.param_isDouble, false); //double time
            // The labour cost goes in as the raw form text, unlike job.Cost, which SaveJob
            // converts to double.
            tran.Parameters.Add(ParameterType.param_LabourCost, this.State.Cost);
            tran.Parameters.Add(ParameterType.param_CostGroupCode, this.State.CostGroupCode);
            // The cost group code fills both the code and the group parameter.
            tran.Parameters.Add(ParameterType.param_CostGroup, this.State.CostGroupCode);

            tran.Parameters.Add(ParameterType.param_RecId, dummyRecId);

            //set args
            this.SetTypeArgs(tran);

            //save
            this.session.SaveTransaction(tran);


            //save action
            this.SaveAction(dummyRecId);
        }

        /// <summary>
        /// The details are picked by which fields are filled, not by JobType: ItemNo first, then
        /// Employee, else timesheet details. For example, a contract job has ItemNo "" from the
        /// constructor and a null Employee, so it gets timesheet details.
        /// </summary>
        private void SaveAction(string newrecid)
        {
            SignatureActionHelper.SignatureDetails details;

            //decide on which action type to save
            if (this.State.ItemNo != String.Empty && this.State.ItemNo != null)
            {
                details = this.GetStockSignatureDetails();
            }
            else if (this.State.Employee != String.Empty && this.State.Employee != null)
            {
                details = this.GetDriverSignatureDetails();
            }
            else
            {
                details = this.GetTimeSheetSignatureDetails(newrecid);
            }

            //save action
            SignatureActionHelper signatureActionHelper = new SignatureActionHelper(this.session);
            // The returned action id becomes the record id stamped on each image transaction.
            var actId = signatureActionHelper.SaveSignatureMobileAction(details);

            this.SaveActionImages(actId);
        }

        #region action details

        /// <summary>
        /// Builds stock signature details from the item number, signature, user, notes and recorded
        /// times, with the last argument passed as null.
        /// </summary>
        private SignatureActionHelper.SignatureDetails GetStockSignatureDetails()
        {
            string notes = this.State.Notes;

            var stockDet = new SignatureActionHelper.StockSignatureDetails(
                this.State.Signature,
                this.State.ItemNo,
                SignatureActionHelper.StockSignatureDetails.StockActionType.TimesheetInternalJob,
                session.Userlicence.Username,
                notes,
                this.State.StartTime,
                this.State.EndTime,
                null);

            return stockDet;
        }

        /// <summary>
        /// Same shape as the stock details, but keyed by the employee name with the driver action
        /// type.
        /// </summary>
        private SignatureActionHelper.SignatureDetails GetDriverSignatureDetails()
        {
            string notes = this.State.Notes;
            var driverDet = new SignatureActionHelper.DriverSignatureDetails(
                this.State.Signature,
                this.State.Employee,
                SignatureActionHelper.DriverSignatureDetails.DriverActionType.TimesheetInternalJob,
                session.Userlicence.Username,
                notes,
                this.State.StartTime,
                this.State.EndTime,
                null);

            return driverDet;
        }

        /// <summary>
        /// The timesheet details take the rec id from CreateTransaction instead of a target number.
        /// </summary>
        private SignatureActionHelper.SignatureDetails GetTimeSheetSignatureDetails(string newrecid)
        {
            string notes = this.State.Notes;

            var details = new SignatureActionHelper.TimesheetSignatureDetails(
                this.State.Signature,
                newrecid,
                SignatureActionHelper.TimesheetSignatureDetails.TimesheetEntryActionType.TimesheetInternalJob,
                session.Userlicence.Username,
                notes,
                this.State.StartTime,
                this.State.EndTime
                );
            return details;
        }

        #endregion

        #region images       

        /// <summary>
        /// Photos are fetched by the form state's Key, which comes from ModelBase.
        /// </summary>
        private void SaveActionImages(string mobileRecId)
        {
            //get the images
            var images = Photo.GetPhotos(session.DBData, State.Key);

            //save the images
            foreach (var i in images)
            {
                //load the images
                var buffer = imageLoader.LoadImage(i.FileName, !session.MobileSystemOptions.PreserveImages);
                if (buffer != null)
                {
                    var img = new TranDataStructures.Transaction(TransactionType.ActionImage);
                    img.Binary = buffer;
                    img.Parameters.Add(ParameterType.param_ActionImageType, (int)ActionImageTypeEnum.Verify);
                    // Each image carries the item number, the photo's notes and the action id,
                    // with the Verify image type.
                    img.Parameters.Add(ParameterType.param_ContNo, State.ItemNo);
                    img.Parameters.Add(ParameterType.param_ActionText1, i.Notes);
                    img.Parameters.Add(ParameterType.param_DriverNo, mobileRecId);
                    this.session.SaveTransaction(img);
                }
            }

            // Every photo under the key is deleted once the loop ends, including any that failed
            // to load.
            Photo.DeletePhotos(session.DBData, State.Key);
        }

        #endregion


        /// <summary>
        /// Hours are rounded to two places, for example 09:00 to 10:20 is 1.333 hours, which
        /// becomes 1.33. Contract and sales order jobs return 0.
        /// </summary>
        private double GetHours()
        {
            double hours = 0;

            if (this.State.JobType == QTimesheetsInternalJob.JobTypeEnum.Item ||
                this.State.JobType == QTimesheetsInternalJob.JobTypeEnum.Employee)
                hours = Math.Round((this.State.EndTime - this.State.StartTime).TotalHours, 2);

            return hours;
        }



        /// <summary>
        /// Returns the same list object in the same order.
        /// </summary>
        public List<Contract> SortItems(List<Contract> items)
        {
            return items;
        }
    }

    /// <summary>
    /// Persisted through SQLite-net: Collation and Ignore shape the table, and JobKey links the
    /// form to a saved QTimesheetsInternalJob.
    /// </summary>
    public class InternalJobFormState : ModelBase
    {
        /// <summary>
        /// Lookups set TargetLoaded and GroupLoaded, and LoadJob sets CostDetails or Completed.
        /// Intitial is reached only as the default, being the first member.
        /// </summary>
        public enum StateEnum
        {
            Intitial,
            TargetLoaded,
            GroupLoaded,
            CostDetails,
            Completed
        }

        /// <summary>
        /// StartJob and StopJob move this forward, and LoadJob derives it from the stored times.
        /// </summary>
        public enum TimeStateEnum
        {
            Intial,
            Started,
            Stopped,
        }

        /// <summary>
        /// SalesOrderNo, Employee and Notes stay null, which is why the checks elsewhere test for
        /// both null and empty.
        /// </summary>
        public InternalJobFormState()
        {
            this.ContNo = string.Empty;
            this.ItemNo = string.Empty;
            this.CostGroupCode = string.Empty;
            this.Cost = "0";
        }

        public QTimesheetsInternalJob.JobTypeEnum JobType { get; set; }

        /// <summary>
        /// With NOCASE collation, SQLite compares these columns case-insensitively.
        /// </summary>
        [Collation("nocase")]
        public string ContNo { get; set; }
        [Collation("nocase")]
        public string SalesOrderNo { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }
        [Collation("nocase")]
        public string inspItemRecid { get; set; }

        [Collation("nocase")]
        public string Employee { get; set; }

        [Collation("nocase")]
        public string CostGroupCode { get; set; }
        /// <summary>
        /// Cost is held as text, so whatever was typed is kept; it is parsed only during validation
        /// and on save.
        /// </summary>
        [Collation("nocase")]
        public string Cost { get; set; }

        [Collation("nocase")]
        public string Notes { get; set; }
        /// <summary>
        /// A null signature means the job is unsigned and blocks completion.
        /// </summary>
        public byte[] Signature { get; set; }

        /// <summary>
        /// These are not stored; PopulateStateEntities rebuilds them from the stored keys.
        /// </summary>
        [Ignore]
        public CostGroup CostGroup { get; set; }
        [Ignore]
        public Contract Contract { get; set; }
        [Ignore]
        public Order SalesOrder { get; set; }
        [Ignore]
        public StockItem Item { get; set; }

        public StateEnum State { get; set; }

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        public TimeStateEnum TimeState { get; set; }

        /// <summary>
        /// Unrounded, unlike GetHours, and negative when EndTime is earlier than StartTime.
        /// </summary>
        [Ignore]
        public double Hours
        {
            get
            {
                return (EndTime - StartTime).TotalHours;
            }
        }

        /// <summary>
        /// Set only by LoadJob; null on a new state, so SaveJob creates a new job object.
        /// </summary>
        public string JobKey { get; set; }
    }
}
