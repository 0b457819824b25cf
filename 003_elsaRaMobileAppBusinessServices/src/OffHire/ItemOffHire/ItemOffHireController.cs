/*
 * Manages an item off-hire session: each scanned barcode or chosen contract line becomes an
 * ItemOffHireItem in State.Items, is checked against the server or local contract data, and the
 * checked items are later off-hired in one pass. Items that are not damaged go into the newItems
 * queue. A background StoppableThread running Worker takes them one at a time and passes them to
 * ProcessItem. Damaged scans are processed at once on the calling thread. ProcessOffHires refuses
 * to run while that queue is non-empty. It then saves each OK item against its contract lines, may
 * raise workshop jobs and supplier recall events, and drops off-hired items. itemOffHireLock
 * guards the queue and list changes shared by the UI calls and the worker. Events tell the screen
 * when state or items change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.Helpers;
using elsaRa.Mobile.AppBusinessServices.OffHire.PackageGroups;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
using elsaRa.Mobile.AppBusinessServices.Utilities;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;
using static elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall.SupplierRecallDTO;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs;
using static elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs.CreateWorkshopJobParameters;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using Newtonsoft.Json;
using Environment = System.Environment;

namespace elsaRa.Mobile.AppBusinessServices.OffHire.ItemOffHire
{
    /// <summary>
    /// Members used here but not declared in this class, such as textManager, transactionExecutor,
    /// offHireItemHelper, the contract helpers, SaveOffHire and the RaisePlaySound and metered or
    /// fuel raise methods, come from OffHireControllerBase.
    /// </summary>
    public class ItemOffHireController : OffHireControllerBase
    {
        /// <summary>
        /// Milliseconds passed to Thread.Sleep, both between Worker loop passes and between
        /// WaitForItem polls.
        /// </summary>
        private const int ThreadSleep = 250;
        /// <summary>
        /// Value of the Result column from CBE_QUICK_OFF_HIRE_CHECK that puts an item into Search
        /// status, so the user is asked to pick its contract.
        /// </summary>
        private const int ContractSearchResult = 3;

        /// <summary>
        /// Holds the current background drain of newItems; StartWorkerThread stops any previous one
        /// before replacing it.
        /// </summary>
        private StoppableThread workerThread;
        /// <summary>
        /// Only built when UsePackageGroups is on; while it is null, ProcessItem skips package
        /// group handling altogether.
        /// </summary>
        private readonly PackageGroupHandler packageGroupHandler;
        /// <summary>
        /// Only assigned when UsePackageGroups is on; BreakPackageGroup calls it directly.
        /// </summary>
        private readonly IPackageGroupHelper packageGroupHelper;

		/// <summary>
		/// The date starts as now when SelectOffHireDate is on, otherwise as NullDate.nullDate;
		/// Initialize may later replace the whole state with the saved one.
		/// </summary>
		public ItemOffHireController(IAppServices session,
			IImageLoader imageLoader,
			IPackageGroupHelper packageGroupHelper,
			Helpers.OffHireControllerParameters offHireControllerParameters) :  base(session, imageLoader, offHireControllerParameters)
        {
			Session = session ?? throw new ArgumentNullException(nameof(session));
			State = new ItemOffHireFormState(Session.MobileSystemOptions.SelectOffHireDate ? DateTime.Now : NullDate.nullDate);
			if (Session.MobileSystemOptions.UsePackageGroups)
			{
				// The helper must be given only when package groups are in use; otherwise it is
				// ignored and stays null.
				this.packageGroupHelper = packageGroupHelper ?? throw new NullReferenceException(nameof(packageGroupHelper));

                // The handler receives this controller as well as the shared transaction executor
                // and helper, so it can act on the items this controller owns.
                packageGroupHandler = new PackageGroupHandler(session, this, textManager, offHireControllerParameters.TransactionExecutor, packageGroupHelper);
			}
		}

        /// <summary>
        /// FIFO queue of scanned items still waiting for ProcessItem on the worker thread; read and
        /// written only under itemOffHireLock, with AddFirst used to push an item back to the
        /// front.
        /// </summary>
        private LinkedList<ItemOffHireItem> newItems = new LinkedList<ItemOffHireItem>();
        /// <summary>
        /// Contract numbers of items that reached OK status, added without removing duplicates;
        /// GetContractIn turns them into the ContractsIn parameter of server searches.
        /// </summary>
        private List<string> scannedContracts = new List<string>();
        /// <summary>
        /// Taken by scans, the worker, ProcessOffHires and the item-list queries; C# lock is
        /// re-entrant, so methods called while it is held can take it again.
        /// </summary>
        private readonly object itemOffHireLock = new object();

		/// <summary>
		/// FormStateChanged covers date, damage flag and contract number changes, ItemsUpdated
		/// covers list-level changes, and ItemUpdated covers a single row, with an optional request
		/// to show its detail.
		/// </summary>
		public event EventHandler FormStateChanged;
        public event EventHandler ItemsUpdated;
        public event EventHandler<SupplierRecallsFoundEventArgs> SupplierRecallsFound;
        public event EventHandler<ReportScanErrorEventArgs> ReportScanErrorBtnClicked;
        public event ItemUpdatedHandler ItemUpdated;

        public ItemOffHireFormState State { get; set; }
        /// <summary>
        /// QuickOffHireCheck sets this to the contract of the latest unique corporate item that
        /// came back OK, when ScanErrorLog or OHRetainContractNumber is on; CheckScannedItems and
        /// the server check use it in retain-contract mode.
        /// </summary>
        public string LastUniqueItemContract { get; set; } // First non-unique item scanned

        #region Public Methods

        /// <summary>
        /// Restores a saved session; items still Outstanding or Processing are queued again because
        /// their check never finished before the state was saved.
        /// </summary>
        public void Initialize()
        {
            // LoadSingle returning null means nothing was saved, so a fresh state with the same
            // date rule as the constructor is used.
            State = Session.DBApp.LoadSingle<ItemOffHireFormState>();
            if (State != null)
            {
                State.Items = Session.DBApp.LoadAll<ItemOffHireItem>();
                newItems = new LinkedList<ItemOffHireItem>(State.Items.Where(x => x.Status == ItemOffHireItem.StatusEnum.Outstanding ||
                    x.Status == ItemOffHireItem.StatusEnum.Processing));
            }
            else
            {
                State = new ItemOffHireFormState(Session.MobileSystemOptions.SelectOffHireDate ? DateTime.Now : NullDate.nullDate);
            }

            // Rebuilt from the restored OK items so later server searches again send the contracts
            // already in use.
            ReloadScannedContracts();

            RaiseStateChanged();
            RaiseItemsUpdated();
        }

        /// <summary>
        /// Changes only the in-memory state; it is persisted by the next SaveItems or SaveState.
        /// </summary>
        public void UpdateDate(DateTime date)
        {
            State.Date = date;

            RaiseStateChanged();
        }

        /// <summary>
        /// Asks the worker to stop before writing the form state and every item to the local
        /// database.
        /// </summary>
        public void SaveState()
        {
            StopWorkerThread();
            SaveItems();
        }

        /// <summary>
        /// Writes the form state and the item list separately; Initialize reads them back with
        /// LoadSingle and LoadAll.
        /// </summary>
        public void SaveItems()
        {
            Session.DBApp.FlushSingle(State);
            Session.DBApp.Flush(State.Items);
        }

        /// <summary>
        /// Adds an item whose item number and contract are already known, for example after a
        /// contract pick. Both Barcode and ItemNo get itemNo. It returns an empty string on
        /// success, or the message from CheckScannedItems when the scan was rejected.
        /// </summary>
        public string ProcessItemFromSelectContract(string itemNo, string contract, bool damageItem, bool damageBatch, string packageGroup, double quantity, string targetKey = "")
        {
            // Also clears the one-shot DamageItem flag on the form when it was set.
            bool damage = HandleDamageFlags(damageItem, damageBatch);

            // True means an existing line absorbed the scan; a non-empty result is a rejection
            // message. In both cases no new line is added.
            if (CheckScannedItems(itemNo, contract, damage, out string result) || result != string.Empty)
            {
                // If the setting is on, remove the item that was marked "search".  Else, leave it in the list
                if (Session.MobileSystemOptions.OHRetainContractNumber && !string.IsNullOrWhiteSpace(targetKey))
                {
                    // Remove the initial search item
                    var item = (from a in State.Items
                                where a.Key == targetKey
                                select a).SingleOrDefault();
                    if (item != null)
                    {
                        State.Items.Remove(item);
                        RaiseItemsUpdated();
                    }
                }

                return result;
            }

            // A new line starts Outstanding with the scanned quantity as OK; QuickOffHireCheck
            // later fills in the description, contract details and on-site quantity.
            ItemOffHireItem offHireItem = new ItemOffHireItem();
            offHireItem.Barcode = itemNo;
            offHireItem.ItemNo = itemNo;
            offHireItem.Contract = contract;
            offHireItem.Status = ItemOffHireItem.StatusEnum.Outstanding;
            offHireItem.QuantityOK = quantity;
            offHireItem.PackageGroup = packageGroup;

			// Adding to the list and to the queue under one lock keeps the worker and the
			// ProcessOffHires queue check from seeing half of the change.
			lock (itemOffHireLock)
			{
                State.Items.Add(offHireItem);
                RaiseItemsUpdated();

                // A damaged scan is checked straight away on this thread while the lock is held,
                // so ProcessItem can move its quantity to damaged. In this branch the placeholder
                // keyed by targetKey is left in the list.
                if (damage)
                {
                    ProcessItem(offHireItem, true);
                }
                else
                {
                    // Non-damaged scans wait for the worker; the caller gets an empty string
                    // before the item is checked.
                    newItems.AddLast(offHireItem);

                    // If the setting is on, remove the item that was marked "search".  Else, leave it in the list
                    if (!string.IsNullOrWhiteSpace(targetKey))
                    {
                        // Remove the initial search item
                        var item = (from a in State.Items
                                    where a.Key == targetKey
                                    select a).SingleOrDefault();
                        if (item != null)
                        {
                            State.Items.Remove(item);
                            RaiseItemsUpdated();
                        }
                    }
                }
            }

            return string.Empty;
        }


        /// <summary>
        /// Entry point for a raw scan. Blank input is ignored. Otherwise it follows the same
        /// duplicate check, add and queue steps as ProcessItemFromSelectContract, but ItemNo stays
        /// unset until the server or offline check resolves it.
        /// </summary>
        public string ProcessBarcode(string barcode, string contract, bool damageItem, bool damageBatch, string packageGroup, double quantity, string targetKey = "")
        {
            if (String.IsNullOrWhiteSpace(barcode))
                return string.Empty;

            bool damage = HandleDamageFlags(damageItem, damageBatch);

            // Either an existing line's quantity was raised (true) or the scan was refused with a
            // message; both return without adding a line.
            if (CheckScannedItems(barcode, contract, damage, out string result) || result != String.Empty)
                return result;

            ItemOffHireItem offHireItem = new ItemOffHireItem();
            offHireItem.Barcode = barcode;
            offHireItem.Contract = contract;
            offHireItem.Status = ItemOffHireItem.StatusEnum.Outstanding;
            offHireItem.QuantityOK = quantity;
            offHireItem.PackageGroup = packageGroup;
            // Keeps what the user actually scanned, because QuickOffHireCheck overwrites Barcode
            // and ItemNo with the values from the matched record.
            offHireItem.InputItemNo = barcode;

			lock (itemOffHireLock)
			{
                State.Items.Add(offHireItem);
                RaiseItemsUpdated();

                // As in ProcessItemFromSelectContract, damaged scans are checked synchronously and
                // leave any targetKey placeholder in place.
                if (damage)
                {
                    ProcessItem(offHireItem, true);
                }
                else
                {
                    newItems.AddLast(offHireItem);

                    // If the setting is on, remove the item that was marked "search".  Else, leave it in the list
                    if (!string.IsNullOrWhiteSpace(targetKey))
                    {
                        // Remove the initial search item
                        ItemOffHireItem item = (from a in State.Items
                                                where a.Key == targetKey
                                                select a).SingleOrDefault();
                        if (item != null)
                        {
                            State.Items.Remove(item);
                            RaiseItemsUpdated();
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// True when any line is not in Error, meaning there is work the user may lose by leaving;
        /// an empty list or an error-only list returns false.
        /// </summary>
        public bool ConfirmExit()
        {
            if (State.Items.Where(x => x.Status != ItemOffHireItem.StatusEnum.Error).Any())
                return true;

            return false;
        }

        /// <summary>
        /// Starts a new, empty session with the same date rule as the constructor; nothing is
        /// written to the local database here.
        /// </summary>
        public void Reset()
        {
            State = new ItemOffHireFormState(Session.MobileSystemOptions.SelectOffHireDate ? DateTime.Now : NullDate.nullDate);

            RaiseItemsUpdated();
            RaiseStateChanged();
        }

        /// <summary>
        /// Resolves a placeholder line, picked by targetKey, to a chosen contract. Returns an empty
        /// string, or a message when that contract line is already fully scanned. First throws when
        /// no line has that key.
        /// </summary>
        public string SelectContract(string targetKey, string contract)
        {
            string result = string.Empty;
            var item = (from x in State.Items
                        where x.Key == targetKey
                        select x).First();

            // Looks for a line that is already checked for the same item number on the chosen
            // contract, so the placeholder can be merged into it instead of added twice.
            var existingItem = (from x in State.Items
                                where x.Status == ItemOffHireItem.StatusEnum.OK && x.ItemNo == item.ItemNo && x.Contract == contract
                                select x).FirstOrDefault();
            if (existingItem != null)
            {
                // Example: existing Quantity 2, QuantityOnSite 3 and a placeholder Quantity 1
                // gives 3 >= 3, so the merge goes ahead; a placeholder Quantity 2 gives 3 < 4 and
                // the message is returned.
                if (existingItem.QuantityOnSite >= existingItem.Quantity + item.Quantity)
                {
                    existingItem.QuantityOK += item.QuantityOK;
                    existingItem.QuantityLost += item.QuantityLost;
                    existingItem.QuantityDamaged += item.QuantityDamaged;
                    State.Items.Remove(item);
                    RaiseItemUpdated(existingItem);
                }
                else
                {
                    result = String.Format(textManager.QuantityFullScanned(), item.ItemNo, contract);
                }
            }
            else
            {
                // Without a matching line, the barcode is rescanned with the contract set;
                // ProcessBarcode retakes the same lock, which lock allows, and removes the
                // placeholder through targetKey.
                lock (itemOffHireLock)
                {
                    item.Contract = contract;

                    // Quantity is fixed at 1 as selecting multiple lines at a time overwrote the quantity instead of incrementing it
                    ProcessBarcode(item.Barcode == string.Empty ? item.ItemNo : item.Barcode, contract,
                        State.DamageItem, State.DamageBatch, string.Empty, 1, targetKey);
                }
            }

            return result;
        }

        /// <summary>
        /// Breaks the item's package group through the helper, then marks the item Outstanding and
        /// puts it at the front of the queue so the worker checks it again before other waiting
        /// scans.
        /// </summary>
        public void BreakPackageGroup(ItemOffHireItem item)
        {
            lock (itemOffHireLock)
            {
                ElsaRaTranResultWrite result = new ElsaRaTranResultWrite();
                packageGroupHelper.BreakPackageGroup(item.PackageGroup, string.Empty, true, State.ContractNo, "1");

                item.Status = ItemOffHireItem.StatusEnum.Outstanding;
                RaiseItemUpdated(item);
                newItems.AddFirst(item);
            }
        }

        /// <summary>
        /// Any existing worker is asked to stop first, then a new StoppableThread runs Worker,
        /// which receives a callback it polls to learn when to stop.
        /// </summary>
        public void StartWorkerThread()
        {
            StopWorkerThread();
            workerThread = new StoppableThread(Worker);
            workerThread.Start();
        }

        /// <summary>
        /// Lists the contracts that hold the scanned item, for the contract picker. It returns a
        /// JSON array of SelectContractResults, which is "[]" when offline or when the transaction
        /// fails.
        /// </summary>
        public string ContractSearch(string barcode, string account = "")
        {
            List<SelectContractResults> results = new List<SelectContractResults>();
            if (Session.Online)
            {
                Transaction transaction = new Transaction(TransactionType.CBE_SELECT_CONTRACT);
                transaction.Parameters.Add(ParameterType.Barcode, barcode);

                // Sends the contracts already used in this session and, below, the item numbers
                // already checked, so the server search can take them into account.
                string contractIn = GetContractIn();
                transaction.Parameters.Add(ParameterType.ContractsIn, contractIn);
                transaction.Parameters.Add(ParameterType.Depot, Session.Depot);
                transaction.Parameters.Add(ParameterType.LanguageId, Session.Userlicence.LanguageId);

                // The search configuration goes over as a JSON string in the header object
                // parameter.
                var serializedConfig = JsonConvert.SerializeObject(Session.MobileSystemOptions.GetSearchConfig());
                transaction.Parameters.Add(ParameterType.TransactionHeaderObject, serializedConfig);
                transaction.Parameters.Add(ParameterType.ItemsIn, GetItemsIn());

                //Extra config to facilitate offhire of items for workshop to other depots.
                transaction.Parameters.Add(ParameterType.FilterOffHireItemsByDepot, Session.MobileSystemOptions.OffHireItemsFromLoggedInDepot); //Used by store proc override for CBE_SELECT_CONTRACT
                transaction.Parameters.Add(ParameterType.OffHireItemsNumberofContracts, Session.MobileSystemOptions.OffHireItemsNumberofContracts); //Used by store proc override for CBE_SELECT_CONTRACT

                transaction.Parameters.Add(ParameterType.AccountNumber, account); //Used for searching contracts by account
                transaction.Parameters.Add(ParameterType.MultipleBarcodes, Session.SystemOptions.MultipleBarcodes); //Used for the searching via barcode

                ElsaRaTranResult result = transactionExecutor.ExecuteTransaction(transaction);

                if (result.Success)
                {
                    // Each row becomes one choice. Non-corporate rows reuse the scanned barcode as
                    // the item number; corporate rows take ItemNo from the row and add item,
                    // barcode and serial lines to the details.
                    foreach (DataRow row in result.Data.Tables[0].Rows)
                    {
                        var contNo = row["ContNo"].ToString();
                        var itemNo = Session.IsCorporate ? row["ItemNo"].ToString() : barcode;
                        // Details are multi-line text. Example: a non-corporate row with no
                        // project gives "ContNo", then "Acct AcctName", then "TheirRef DelName",
                        // one per line.
                        var details = $"{row["ContNo"]}{Environment.NewLine}";

                        if (Session.IsCorporate)
                        {
                            var itemNumber = row["ItemNo"].ToString();

                            if (!string.IsNullOrWhiteSpace(itemNumber))
                            {
                                var itemDesc = row["Desc#1"].ToString();
                                details += !string.IsNullOrWhiteSpace(itemDesc)
                                  ? $"{textManager.ItemNumber()}: {itemNumber} - {itemDesc}{Environment.NewLine}"
                                  : $"{textManager.ItemNumber()}: {itemNumber}{Environment.NewLine}";
                            }

                            var barCode = row["Barcode"].ToString();
                            if (!string.IsNullOrWhiteSpace(barCode))
                            {
                                details += $"{textManager.Barcode()}: {barCode}{Environment.NewLine}";
                            }

                            var serialNo = row["SerNo"].ToString();
                            if (!string.IsNullOrWhiteSpace(serialNo))
                            {
                                details += $"{textManager.SerialNo()}: {serialNo}{Environment.NewLine}";
                            }
                        }

                        var custNo = row["Acct"].ToString();
                        var custName = row["AcctName"].ToString();
                        var custRef = row["TheirRef"].ToString();
                        var delName = row["DelName"].ToString();

                        var projectNo = row["ProjNo"].ToString();
                        var projDesc = row["ProjDesc"].ToString();
                        var projGroupName = row["ProjGrpName"].ToString();

                        // A project number switches the last two lines from customer details to
                        // project description and group name.
                        if (!string.IsNullOrEmpty(projectNo))
                        {
                            details += $"{projDesc} {projectNo}{Environment.NewLine}";
                            details += $"{projGroupName}";
                        }
                        else
                        {
                            details += $"{custNo} {custName}{Environment.NewLine}";
                            details += $"{custRef} {delName}";
                        }

                        results.Add(new SelectContractResults {
                            ContNo = contNo,
                            ItemNo = itemNo,
                            ContractDetails = details
                        });
                    }
                }
            }

            return JsonConvert.SerializeObject(results);
        }

        /// <summary>
        /// Looks up the contracts and customers holding a given item number. Returns a JSON list,
        /// which is empty when offline, on failure or when no data string comes back.
        /// </summary>
        public string AccountSearch(string barcode)
        {
            List<OffHireItemsContractsCustomersResults> results = new List<OffHireItemsContractsCustomersResults>();
            if (Session.Online)
            {
                // The search config is serialized inside the already serialized parameter object,
                // so it travels as a nested JSON string.
                var offhireItemsCustomersParameters = JsonConvert.SerializeObject(new SearchForOffHireItemsCustomersParameters
                {
                    Depot = Session.Depot,
                    FilterOffHireItemsByDepot = Session.MobileSystemOptions.OffHireItemsFromLoggedInDepot,
                    LanguageID = Session.Userlicence.LanguageId,
                    SerializedConfig = JsonConvert.SerializeObject(Session.MobileSystemOptions.GetSearchConfig()),
                    ItemNumber = barcode
                });

                var jsonResult = Session.ExecuteTransaction(
                    TransactionType.GET_OFF_HIRE_ITEMS_CONTRACTS_CUSTOMERS_LIST_BY_ITEM_NUMBER,
                    offhireItemsCustomersParameters);

                if (jsonResult.Success && jsonResult.DataString != null)
                {
                    results = JsonConvert.DeserializeObject<List<OffHireItemsContractsCustomersResults>>(jsonResult.DataString);
                }

            }

            return JsonConvert.SerializeObject(results);
        }

        /// <summary>
        /// Off-hires every OK line in one pass while holding the lock. updateProgress is called
        /// with a running count after each line that reaches the save step. Returns an empty
        /// string, or a wait message while scans are still queued.
        /// </summary>
        public string ProcessOffHires(Action<int> updateProgress)
        {
			lock (itemOffHireLock)
			{
                // Lines still waiting for their check would otherwise be skipped, or processed
                // with partial data, so the whole run is refused until the worker empties the
                // queue.
                if (newItems.Count > 0)
                {
                    return textManager.WaitForProcess();
                }

                // Cache of contracts fetched during this call only, so several lines on one
                // contract need a single lookup.
                List<elsaRa.Mobile.CommonData.Models.Contract> contracts = new List<elsaRa.Mobile.CommonData.Models.Contract>();

                int count = 0;
                //Process delivery charges first
                foreach (ItemOffHireItem item in State.Items.Where(a => a.Status == ItemOffHireItem.StatusEnum.OK))
                {
                    // A non-empty validation message marks the line Error, and it stays in the
                    // list after the run.
                    string validation_ = offHireItemHelper.Validate(item, Session);
                    if (!String.IsNullOrEmpty(validation_))
                    {
                        ShowProcessingError(item, validation_);
                        continue;
                    }

                    var contract = contracts.FirstOrDefault(x => x != null && x.ContNo == item.Contract);
                    var contractItem = contract?.Items?.FirstOrDefault(x => x.ItemNo == item.ItemNo);

                    if (contract == null)
                    {
                        contract = contractHelperOffHire.GetContractForItemOffhire(item.Contract);
                        // A null contract is added to the cache as well; the lookups skip it, so
                        // later items on the same contract number fetch it again.
                        contracts.Add(contract);
                        contractItem = contract?.Items?.FirstOrDefault(x => x.ItemNo == item.ItemNo);
                    }

                    if (contract == null)
                    {
                        ShowProcessingError(item, textManager.ContractNotFound());
                        continue;
                    }

                    // isOffHireDateBeforeStartDate returns false when State.Date is earlier than
                    // the contract start or the line's hire date, so such lines are rejected here;
                    // the check only applies when both options are on.
                    if (Session.SystemOptions.CannotOffHireBeforeDelDate && Session.MobileSystemOptions.SelectOffHireDate && !isOffHireDateBeforeStartDate(contract, item))
                    {
                        ShowProcessingError(item, textManager.OffHireDateBeforeStartDate());
                        continue;
                    }

                    //Options
                    //Description - Automatically create workshop jobs whenever an item is returned, repaired/serviced and current OHNC = 2 (Back To Back)
                    bool createWorkShopJob = false;
                    string workshopJobItemRecid = string.Empty;
                    // No workshop job can be raised without a matching contract line, so
                    // createWorkShopJob stays false and the recid stays empty.
                    if (contract != null && contractItem != null)
                    {
                        var unused = item.IsUnused;
                        // Damaged lines only need the three workshop options and a positive
                        // quantity; IsUnused and the contract line's OHStatus are not looked at in
                        // this branch.
                        if (item.QuantityDamaged > 0)
                        {
                            //If the item was damaged, pass in a recid to associate it with the item on the job that will be raised
                            createWorkShopJob = Session.SystemOptions.AlwaysCreateInWorkshopJob && Session.SystemOptions.AllowWorkshopServiceAndRepairs && Session.SystemOptions.BackToBackWorkshopJobs && item.Quantity > 0;
                        }
                        else
                        {
                            // For undamaged lines, the line must also not be unused and its
                            // contract line OHStatus must be above OK.
                            createWorkShopJob = !unused && Session.SystemOptions.AlwaysCreateInWorkshopJob && Session.SystemOptions.AllowWorkshopServiceAndRepairs && Session.SystemOptions.BackToBackWorkshopJobs && item.Quantity > 0 && (contractItem.OHStatus > ((int)ContractItem.OHStatusEnum.OK) || ((contractItem.OHStatus == ((int)ContractItem.OHStatusEnum.OK) && item.QuantityDamaged > 0)));
                        }
                        
                        // createWorkShopJob can only be true when all three workshop options are
                        // on, so for corporate hire lines, or where SearchForExtXh returns 1, this
                        // block always clears it. That lookup costs one server call per line.
                        if (Session.IsCorporate)
                        {
                            decimal uniqueItem = SearchForExtXh(contractItem.ItemNo);
                            if (contractItem.Type == ContractItem.TypeEnum.Hire || uniqueItem == 1)
                            {
                                if (Session.SystemOptions.AlwaysCreateInWorkshopJob && Session.SystemOptions.AllowWorkshopServiceAndRepairs && Session.SystemOptions.BackToBackWorkshopJobs)
                                {
                                    createWorkShopJob = false;
                                }
                            }
                        }

                        // The same dummy recid goes to SaveOffHire and, through CreateWorkshopJob,
                        // to the repair job item, which links the two; other lines get an empty
                        // string.
                        workshopJobItemRecid = Session.IsCorporate && createWorkShopJob ? CommonData.Utilities.Support.GetDummyRecId(ElsaRaProductVersionEnum.Unknown) : string.Empty;
                    }

                    ProcessOffHireItem(contract, item, State.Date, workshopJobItemRecid);
                    // Jobs are raised only after ProcessOffHireItem has marked the line OffHired,
                    // so no job is made for lines that ended in Error.
                    if (contract != null
                        && contractItem != null
                        && item.Status == ItemOffHireItem.StatusEnum.OffHired
                        && Session.IsCorporate && createWorkShopJob)
                    {
                        CreateWorkshopJob(contract, item, contractItem, State.Date, workshopJobItemRecid);
                    }

                    count++;
                    updateProgress(count);
                }

                // Takes the first off-hired line per item number. Recall warnings are then raised
                // once per item number, using that line's contract even when the item came off
                // several contracts.
                var itemsGroupedByItemNo = State.Items.Where(a => a.Status == ItemOffHireItem.StatusEnum.OffHired).GroupBy(p => p.ItemNo).Select(g => g.First()).ToList();
                foreach (ItemOffHireItem item in itemsGroupedByItemNo)
                {
                    // Every off-hired line got its contract from the cache in the loop above, so a
                    // case-insensitive match is expected; a miss throws out of this method.
                    var contract = contracts.Where(x => x != null &&
                            string.Equals(x.ContNo, item.Contract, StringComparison.CurrentCultureIgnoreCase))
                        .FirstOrDefault();

                    if (contract == null)
                        throw new NullReferenceException(nameof(contract));

                    ActionSupplierRecalls(contract, item);
                }

                // Only OffHired lines are dropped; Error lines stay visible until ClearErrors or a
                // cancel.
                RemoveProcessedItems();
            }

            return string.Empty;
		}

        /// <summary>
        /// Chooses which workshop jobs to raise from the stock item's OHStatus and whether it is
        /// unique. 0 means OK, statusExchange means ready with exchange and statusReturnForRepair
        /// means back to back. Damaged quantities get repair jobs; OK quantities get service jobs
        /// only in the exchange case.
        /// </summary>
        private void CreateWorkshopJob(CommonData.Models.Contract contract, ItemOffHireItem item, ContractItem contractItem, DateTime date, string workshopJobItemRecid)
        {
            const int statusExchange = 3;
            const int statusReturnForRepair = 2;

            var itemHelper = ItemHelper.GetProductSpecificInstance(Session);
            // The stock item is looked up by the contract line's sub-group first, then by its item
            // number.
            StockItem stockItem = itemHelper.GetItem(contractItem.SubGroup) ??
                                  itemHelper.GetItem(contractItem.ItemNo);

            var stockItemCorporate = stockItem as StockItemCorporate;

            var unique = stockItem.Unique;
            var status = stockItemCorporate.OHStatus;
            // Quantities set by the off-hire transaction win when positive. Example:
            // TransactionQuantityDamaged 0 and QuantityDamaged 2 gives a repair quantity of 2.
            var returnedItemsInRepairQty =
                item.TransactionQuantityDamaged > 0 ? item.TransactionQuantityDamaged : item.QuantityDamaged;
            var serviceQty = item.TransactionQuantityOK > 0 ? item.TransactionQuantityOK : item.QuantityOK;

            /* Depending on number of statuses, we don't always create 2 jobs when damaged and ok is mixed */
            if (!unique)
            {
                //Bulk Item
                if (status == 0)
                {
                    //Status - OK
                    if (returnedItemsInRepairQty > 0)
                    {
                        CreateRepairJob(contract, item, contractItem, (decimal) returnedItemsInRepairQty, workshopJobItemRecid);
                    }
                }
                else if (status == statusExchange)
                {
                    //Status - Ready with Exchange
                    if (returnedItemsInRepairQty > 0)
                    {
                        CreateRepairJob(contract, item, contractItem, (decimal) returnedItemsInRepairQty, workshopJobItemRecid);
                    }

                    // The exchange status can raise two jobs for one line, a repair for the
                    // damaged part and a service for the OK part.
                    if (serviceQty > 0)
                    {
                        CreateServiceJob(contract, item, contractItem, (decimal) serviceQty);
                    }
                }
                else if (status == statusReturnForRepair)
                {
                    //Status - Ready Back To Back (i.e. ready for repair)
                    decimal quantity = (decimal) item.Quantity;
                    CreateRepairJob(contract, item, contractItem, quantity, workshopJobItemRecid);
                }
            }
            else
            {
                //UNIQUE Item
                if (status == 0 && returnedItemsInRepairQty > 0)
                {
                    //Status - OK
                    CreateRepairJob(contract, item, contractItem, 1, workshopJobItemRecid);
                }
                else if (status == statusExchange)
                {
                    //Status - Ready with Exchange
                    if (returnedItemsInRepairQty > 0)
                    {
                        CreateRepairJob(contract, item, contractItem, (decimal)returnedItemsInRepairQty, workshopJobItemRecid);
                    }
                    if (serviceQty > 0)
                    {
                        CreateServiceJob(contract, item, contractItem, (decimal)serviceQty);
                    }
                }
                else if (status == statusReturnForRepair)
                {
                    //Status - Ready Back To Back (i.e. ready for repair)
                    CreateRepairJob(contract, item, contractItem, 1, workshopJobItemRecid);
                }
            }
       
        }

        /// <summary>
        /// Only repair jobs carry the recid that links the job item to the off-hired line; service
        /// jobs pass none.
        /// </summary>
        private void CreateRepairJob(CommonData.Models.Contract contract, ItemOffHireItem item, ContractItem contractItem, decimal quantity, string workshopJobItemRecid)
        {
            CreateJob(contract, item, contractItem, quantity, WorksOrderItem.TypeEnum.Repair, $"Repair of {item.ItemDesc}", workshopJobItemRecid);
        }

        /// <summary>
        /// Service jobs take the default empty recid, so they are not tied to the off-hired line.
        /// </summary>
        private void CreateServiceJob(CommonData.Models.Contract contract, ItemOffHireItem item, ContractItem contractItem, decimal quantity)
        {
            CreateJob(contract, item, contractItem, quantity, WorksOrderItem.TypeEnum.Service, $"Service of {item.ItemDesc}");
        }

        /// <summary>
        /// Builds an open workshop job header on the contract's account plus one job item, then
        /// queues GCW_CREATE_WORKSHOP_JOB through Session.SaveTransaction.
        /// </summary>
        private void CreateJob(CommonData.Models.Contract contract, ItemOffHireItem item, ContractItem contractItem,
            decimal quantity, WorksOrderItem.TypeEnum jobType, string shortDesc, string workshopJobItemRecid = "")
        {
            // The header gets a fresh dummy RecId and today as both job and estimated completion
            // date, and is created in the session depot rather than the item's depot.
            var createJobHdrParameters = new CreateJobHdrParameters
            {
                Acct = contract.Acct,
                AcctName = contract.AcctName,
                Depot = Session.Depot,
                JobType = WorksOrder.TypeEnum.Wsj,
                JobManager = string.Empty,
                MobileUsername = Session.Userlicence.Username,
                RecId = CommonData.Utilities.Support.GetDummyRecId(ElsaRaProductVersionEnum.Unknown),
                JobDate = DateTime.Now,
                EstimatedCompletionDate = DateTime.Now,
                HeaderStatus = WorksOrder.StatusEnum.Open,
                CreatePushNotification = false,
                ContNo = contract.ContNo,
                WSJCostLinking = true,
                ShortDesc = shortDesc,
                ShowExtraWSJStatuses = true,
                CreateWSJInItemDepot = false

            };

            // A single locked job item that skips the stock check; the meter flag comes from the
            // off-hire line, with a reading of 0.
            var createJobItemParameters = new List<CreateJobItemParameters>
            {
                new CreateJobItemParameters
                {
                    ItemNo = item.ItemNo,
                    JobItemType = jobType,
                    Quantity = quantity,
                    UpdateLastService = true,
                    ItemRecId = workshopJobItemRecid,
                    TestCodes = new Dictionary<string, string>(),
                    Memo = item.Memo,
                    ManualStatus = WorksOrderItem.ManualStatusEnum.Locked,
                    OverrideStockCheck = true,
                    OnSite = 0,
                    Metered = item.Metered,
                    MeterReading = 0
                }
            };

            // The test code comes from the contract line when set, otherwise from the stock item's
            // Test3. A Test3 code is keyed to a dummy recid, while a contract-line code is keyed
            // to the contract's Recid.
            var testCode = contractItem.TestCode;
            if (string.IsNullOrEmpty(testCode))
            {
                var itemHelper = ItemHelper.GetProductSpecificInstance(Session);
                StockItem stockItem = itemHelper.GetItem(contractItem.SubGroup) ?? itemHelper.GetItem(contractItem.ItemNo);
                var stockItemCorporate = stockItem as StockItemCorporate;
                if (stockItemCorporate != null && !string.IsNullOrEmpty(stockItemCorporate.Test3))
                {
                    testCode = stockItemCorporate.Test3;
                    createJobItemParameters[0].TestCodes.Add(testCode, CommonData.Utilities.Support.GetDummyRecId(ElsaRaProductVersionEnum.Unknown));
                }
            }

            // Dictionary.Add throws on a duplicate key, so this check stops the Test3 code added
            // above from being added a second time.
            if (!string.IsNullOrEmpty(testCode) && !createJobItemParameters[0].TestCodes.ContainsKey(testCode))
            {
                createJobItemParameters[0].TestCodes.Add(testCode, contract.Recid);
            }

            var parameters = new CreateWorkshopJobParameters
            {
                JobHdrCreationDetails = createJobHdrParameters,
                JobItemCreationDetails = createJobItemParameters
            };

            Session.SaveTransaction(TransactionType.GCW_CREATE_WORKSHOP_JOB, parameters);
        }

        /// <summary>
        /// Drops the line from the visible list and refreshes the screen; nothing is sent to the
        /// server.
        /// </summary>
        public void CancelItem(ItemOffHireItem item)
        {
            State.Items.Remove(item);
            RaiseItemsUpdated();
        }

        /// <summary>
        /// Removes every Error line in one call, for example after the user has read the failures.
        /// </summary>
        public void ClearErrors()
        {
            State.Items.RemoveAll(x => x.Status == ItemOffHireItem.StatusEnum.Error);

            RaiseItemsUpdated();
        }

        public void RaiseStateChanged()
        {
            FormStateChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// ProcessItem clears ContractNo after each processed item, so a value set here applies to
        /// the next scan only.
        /// </summary>
        public void SetScannedContract(string contractNo)
        {
            State.ContractNo = contractNo;
            RaiseStateChanged();
        }

        /// <summary>
        /// Off-hires from this screen never come from the off-hired-not-checked stage.
        /// </summary>
        protected override bool GetFromOHNC()
        {
            return false;
        }

        /// <summary>
        /// No bay applies to item off-hires, so the base class gets an empty bay.
        /// </summary>
        protected override string GetBay()
        {
            return string.Empty;
        }

        #endregion

        #region Private Methods

        private void RaiseItemsUpdated()
        {
            ItemsUpdated?.Invoke(this, System.EventArgs.Empty);
        }

        private void RaiseItemUpdated(ItemOffHireItem item)
        {
            RaiseItemUpdated(item, false);
        }

        private void RaiseItemUpdated(ItemOffHireItem item, bool showDetail)
        {
            ItemUpdated?.Invoke(item, showDetail);
        }

        /// <summary>
        /// DamageItem is a one-shot form flag that is cleared as soon as it is used, while
        /// DamageBatch stays set. Example: item false, batch true returns true and keeps the batch
        /// flag.
        /// </summary>
        private bool HandleDamageFlags(bool damageItem, bool damageBatch)
        {
            if (damageItem)
            {
                State.DamageItem = false;
                RaiseStateChanged();
            }

            return damageItem | damageBatch;
        }

        /// <summary>
        /// Decides what a new scan does against existing OK lines with the same barcode or item
        /// number. True means an existing line's quantity went up. False with an empty result means
        /// add a new line. False with a message means reject the scan.
        /// </summary>
        private bool CheckScannedItems(string barcode, string contract, bool damage, out string result)
        {
            result = string.Empty;

            foreach (var item in State.Items.Where(x => x.Barcode == barcode || x.ItemNo == barcode))
            {
                WaitForItem(item);

                if (item.Status == ItemOffHireItem.StatusEnum.OK)
                {
                    // Unique items can't be duplicated
                    if ((item.Unique && Session.IsOffice) ||
                        (item.Unique && Session.IsCorporate && !Session.MobileSystemOptions.ConfiguredSearchingEnabled))
                    {
                        result = string.Format(textManager.BarcodeAlreadyScanned(), item.ItemNo);
                        return false;
                    }

                    // Unique items configured searching will only mark the first item as scanned return all other matching item to selecting
                    if (item.Unique && Session.IsCorporate && Session.MobileSystemOptions.ConfiguredSearchingEnabled)
                    {
                        return false;
                    }

                    // Check for multiple bulk items added from different contracts.  Exit out of the loop as there will be a mix of uniques and bulks
                    if (item.Contract == contract || (Session.MobileSystemOptions.OHRetainContractNumber && contract == string.Empty && LastUniqueItemContract != string.Empty && item.Contract == LastUniqueItemContract))
                    {
                        // Example: Quantity 2 with QuantityOnSite 3 allows one more unit; Quantity
                        // 3 would need 4 > 3, so the line is full.
                        if (item.Quantity + 1 <= item.QuantityOnSite)
                        {
                            ModifyItemQuantity(item, 1, damage);
                            if (item.Status == ItemOffHireItem.StatusEnum.OK && Session.MobileSystemOptions.OHRetainContractNumber && contract == string.Empty && LastUniqueItemContract != string.Empty && item.Contract == LastUniqueItemContract)
                                RaisePlaySound(SoundType.BeepPositive);
                            return true;
                        }
                        else
                        {
                          
                            // In retain-contract mode a full line gives no message, so a new line
                            // is added and the server check places the extra unit.
                            if (Session.MobileSystemOptions.OHRetainContractNumber && contract == string.Empty && LastUniqueItemContract != string.Empty && item.Contract == LastUniqueItemContract)
                            {
                                return false;
                            }
                            
                            result = String.Format(textManager.QuantityFullyScanned(), item.ItemNo, item.Contract);
                            return false;                            
                        }
                        
                    }
                }
            }

            // No OK line matched, so the caller adds the scan as a new line.
            return false;
        }

        /// <summary>
        /// Polls every ThreadSleep milliseconds for as long as its loop condition holds, before the
        /// caller reads the item's status.
        /// </summary>
        private void WaitForItem(ItemOffHireItem item)
        {
            var wait = true;
            while (wait)
            {
                wait = false;

                if (item.Status == ItemOffHireItem.StatusEnum.Outstanding && item.Status == ItemOffHireItem.StatusEnum.Processing)
                {
                    wait = true;
                    System.Threading.Thread.Sleep(ThreadSleep);
                }
            }
        }

        /// <summary>
        /// Sale lines always count as OK, even when the damage flag is set.
        /// </summary>
        private void ModifyItemQuantity(ItemOffHireItem item, double quantity, bool damage)
        {
            if (!item.IsSale && damage)
                item.QuantityDamaged += quantity;
            else
                item.QuantityOK += quantity;

            RaiseItemUpdated(item);
        }

        /// <summary>
        /// Each pass takes at most one queued item under the lock, then processes it outside the
        /// lock so scans are not blocked. With the 250 ms sleep this gives at most about four items
        /// a second. The stop callback is checked once per pass.
        /// </summary>
        private void Worker(Func<bool> stopRequested)
        {
            while (!stopRequested())
            {
                ItemOffHireItem item = null;
                lock (itemOffHireLock)
                {
                    if (newItems.Count > 0)
                    {
                        item = newItems.First();
                        newItems.RemoveFirst();
                    }
                }

                if (item != null)
                {
                    ProcessItem(item, false);
                }

                System.Threading.Thread.Sleep(ThreadSleep);
            }
        }

        /// <summary>
        /// Checks one item and sets its final status. The package group handler goes first; if it
        /// did not take the item, the quick off-hire check runs, damage is applied and the contract
        /// is recorded. Every case ends with a positive or negative beep.
        /// </summary>
        private void ProcessItem(ItemOffHireItem item, bool damage)
        {
            item.Status = ItemOffHireItem.StatusEnum.Processing;
            RaiseItemUpdated(item);

			bool packageGroupHandled = false;
			// Corporate items with an empty PackageGroup are offered to the handler when one
			// exists; items that already carry a group skip this step.
			if (Session.IsCorporate && packageGroupHandler != null && string.IsNullOrEmpty(item.PackageGroup))
			{
				packageGroupHandled = packageGroupHandler.HandlePackageGroup(item);
				RaiseItemUpdated(item);
			}

			if (!packageGroupHandled)
			{
				QuickOffHireCheck(item);

				// Sale lines cannot be booked as damaged, so the flag is dropped before the
				// quantity is moved.
				if (item.IsSale)
					damage = false;

				if (damage)
				{
					// The whole scanned quantity moves to damaged. Example: QuantityOK 1 becomes
					// QuantityDamaged 1 and QuantityOK 0.
					item.QuantityDamaged = item.QuantityOK;
					item.QuantityOK = 0;

					// A damaged line cannot wait for a later contract pick, so a Search result
					// becomes an Error with its own message.
					if (item.Status == ItemOffHireItem.StatusEnum.Search)
					{
						item.Status = ItemOffHireItem.StatusEnum.Error;
						item.Details = textManager.OffHireDamageMustSpecifyContract();
					}
				}

				RaiseItemUpdated(item);

				if (item.Status == ItemOffHireItem.StatusEnum.OK)
				{
					// Recorded so the following server checks send this contract in ContractsIn.
					scannedContracts.Add(item.Contract);
				}
                
				if (damage && item.Status == ItemOffHireItem.StatusEnum.OK)
				{
					// Damaged OK lines ask the screen to open the line's detail, through the
					// showDetail argument.
					RaiseItemUpdated(item, true);
				}

				// Clears any contract set by SetScannedContract, so it never carries over to the
				// next scan.
				State.ContractNo = string.Empty;
			}

            // When the package group handler took the item, its status comes from the handler and
            // still decides the beep and the follow-up events.
            if (item.Status == ItemOffHireItem.StatusEnum.OK)
            {
                RaisePlaySound(SoundType.BeepPositive);

                //Act on both the item and fuel item simultaneously where applicable    
                if (item.Metered && item.FuelManagedItem && Session.SystemOptions.UseFuelManagement && Session.IsCorporate)
                {
                    RaiseMeteredFuelItemFound(item);
                }
                else if (item.Metered && Session.IsCorporate)
                {
                    RaiseMeteredItemFound(item);
                }
                else if (item.FuelManagedItem && Session.SystemOptions.UseFuelManagement && Session.IsCorporate)
                {
                    RaiseFuelItemFound(item);
                }
            }
            else
            {
                RaisePlaySound(SoundType.BeepNegative);
            }
        }

        /// <summary>
        /// One-shot switch: the next QuickOffHireCheck searches by item number only, then resets it
        /// to false.
        /// </summary>
        public bool overrideConfiguredSearch { get; set; }

        /// <summary>
        /// Search settings that match on item number only, with every other identifier turned off.
        /// </summary>
        private string overrideConfiguredSeaerchCriteria =>
            JsonConvert.SerializeObject(
                new AdvancedSearchConfig
                {
                    SearchItemNo = true,
                    SearchBarcode = false,
                    SearchSerialNo = false,
                    SearchEanNo = false,
                    SearchSubGrpCodeNo = false,
                    SearchStockDesc1 = false,
                    SearchStockDesc2 = false,
                    SearchStockDesc3 = false
                });

        /// <summary>
        /// Online, it sends CBE_QUICK_OFF_HIRE_CHECK and copies the first result row onto the item.
        /// Result 0 gives OK, ContractSearchResult gives Search and any other value gives Error.
        /// When offline it falls back to local contract data.
        /// </summary>
        private void QuickOffHireCheck(ItemOffHireItem item)
        {
            if (Session.Online)
            {
                Transaction transaction = new Transaction(TransactionType.CBE_QUICK_OFF_HIRE_CHECK);
                transaction.Parameters.Add(ParameterType.Barcode, item.Barcode);
                transaction.Parameters.Add(ParameterType.ContractNo, item.Contract);
                transaction.Parameters.Add(ParameterType.ContractsIn, GetContractIn());
                transaction.Parameters.Add(ParameterType.UseMultiLanguageItemDescriptions, Session.SystemOptions.UseMultiLanguageItemDescriptions);
                transaction.Parameters.Add(ParameterType.LanguageId, Session.Userlicence.LanguageId);
                transaction.Parameters.Add(ParameterType.Depot, Session.Depot);
                transaction.Parameters.Add(ParameterType.ItemsIn, GetItemsIn());

                transaction.Parameters.Add(ParameterType.FilterOffHireItemsByDepot, Session.MobileSystemOptions.OffHireItemsFromLoggedInDepot);
                transaction.Parameters.Add(ParameterType.MultipleBarcodes, Session.SystemOptions.MultipleBarcodes);

                // The last unique contract is only sent in retain-contract mode; otherwise the
                // parameter is null.
                transaction.Parameters.Add(ParameterType.LastUniqueItemContract, Session.MobileSystemOptions.OHRetainContractNumber ? LastUniqueItemContract : null);
                transaction.Parameters.Add(ParameterType.ItemContsIn, GetItemContsIn());

                var serializedConfig = overrideConfiguredSearch ? overrideConfiguredSeaerchCriteria : JsonConvert.SerializeObject(Session.MobileSystemOptions.GetSearchConfig());
                // Reset right after it is read, so the override covers exactly one check.
                overrideConfiguredSearch = false;

                transaction.Parameters.Add(ParameterType.TransactionHeaderObject, serializedConfig);
                ElsaRaTranResult result = transactionExecutor.ExecuteTransaction(transaction);
                if (result.Success)
                {
                    DataRow row = result.Data.Tables[0].Rows[0];
                    // The server's values replace what was scanned, including the contract, so a
                    // blank contract on a scan is filled from the row.
                    item.ItemNo = row["ItemNo"].ToString();

                    if (row["Unique"] != DBNull.Value)
                        item.Unique = Convert.ToBoolean(row["Unique"]);

                    item.Barcode = row["Barcode"].ToString();
                    item.ItemDesc = row["ItemDesc"].ToString();
                    item.Contract = row["ContNo"].ToString();
                    item.Account = row["Acct"].ToString();
                    item.AccountName = row["AcctName"].ToString();
                    item.DelName = row["DelName"].ToString();
                    item.TheirRef = row["TheirRef"].ToString();
                    item.IsSale = (bool) row["Sale"];
                    item.DaysUnavail = Convert.ToInt32(row["DaysUnav"].ToString());
                    item.ProjectNo = row["ProjNo"].ToString();
                    item.ProjectDesc = row["ProjDesc"].ToString();
                    item.ProjectGroupName = row["ProjGrpName"].ToString();

                    if (DBNull.Value != row["Meter"])
                    {
                        // Corporate rows carry an explicit Metered column; other products treat
                        // any meter value above 0 as metered.
                        item.Metered = Session.IsCorporate ? Convert.ToBoolean(row["Metered"]) : Convert.ToDouble(row["Meter"]) > 0;
                        offHireItemHelper.SetMeterReading(item, true, Convert.ToDouble(row["Meter"]));
                    }

                    if (Session.IsCorporate && DBNull.Value != row["Memo"])
                    {
                        item.Memo = row["Memo"].ToString();
                    }

                    if (DBNull.Value != row["Qty"])
                    {
                        item.QuantityOnSite = row["Qty"].ConvertToDouble();
                    }

                    if (Session.IsCorporate)
                    {
                        // Fuel flags are forced to false whenever UseFuelManagement is off or the
                        // column is null.
                        if (DBNull.Value != row["FuelManaged"])
                        {
                            item.FuelManagedItem = Session.SystemOptions.UseFuelManagement ? Convert.ToBoolean(row["FuelManaged"]) : false;
                        }
                        else
                        {
                            item.FuelManagedItem = false;
                        }

                        if (DBNull.Value != row["FuelManagedFuelItem"])
                        {
                            item.FuelManagedFuelItem = Session.SystemOptions.UseFuelManagement? Convert.ToBoolean(row["FuelManagedFuelItem"]):false;
                        }
                        else
                        {
                            item.FuelManagedFuelItem = false;
                        }
                    }

                    if ((int) row["Result"] == 0)
                    {
                        item.Status = ItemOffHireItem.StatusEnum.OK;
                        //Log Last Unique Item Scanned
                        if (row["Unique"] != DBNull.Value && Convert.ToBoolean(row["Unique"]) && Session.IsCorporate && (Session.MobileSystemOptions.ScanErrorLog || Session.MobileSystemOptions.OHRetainContractNumber))
                            LastUniqueItemContract = item.Contract;
                    }
                    else if ((int) row["Result"] == ContractSearchResult)
                    {
                        item.Status = ItemOffHireItem.StatusEnum.Search;
                        item.Details = textManager.ClickToIdentifyContract();
                    }
                    else
                    {
                        item.Status = ItemOffHireItem.StatusEnum.Error;
                        item.Details = result.Details;
                        // Clearing Barcode and ItemNo stops this Error line from matching later
                        // scans in CheckScannedItems.
                        item.Barcode = string.Empty;
                        item.ItemNo = string.Empty;
                    }

                    // Unreturned sale stock is marked as sold. Example: QuantityOnSite 5 and
                    // QuantityOK 3 give QuantitySold 2.
                    if (Session.SystemOptions.OHSaleItemsAsSoldNotReturned && item.IsSale && item.QuantityOK > 0)
                    {
                        // Enable the count to return what scanned and mark the unreturned item as sold
                        item.QuantitySold = item.QuantityOnSite - item.QuantityOK;
                        item.SalesItemsSold = true;
                    }

                    if (Session.IsCorporate && Session.SystemOptions.CannotOffHireBeforeDelDate && DBNull.Value != row["HireDate"])
                    {
                        item.HireDate = Convert.ToDateTime(row["HireDate"]);
                    }

                }
                else
                {
                    // A failed transaction marks the line Error with the transaction's details and
                    // clears its identifiers, as with a non-zero result code.
                    item.Status = ItemOffHireItem.StatusEnum.Error;
                    item.Details = result.Details;
                    item.Barcode = string.Empty;
                    item.ItemNo = string.Empty;
                }
            }
            else
            {
                QuickOffHireCheckOffline(item);
            }
        }

        /// <summary>
        /// Offline check. The barcode is matched against local active stock, then the on-site
        /// quantity is added up from local contract lines. Any missing step (stock item, contract
        /// on the line, contract, or on-site quantity) gives Error.
        /// </summary>
        private void QuickOffHireCheckOffline(ItemOffHireItem item)
        {
            StockItem stockItem = ItemHelper.GetProductSpecificInstance(Session).GetItem(item.Barcode, 
                                                                                string.Empty, 
                                                                                StockItemEnums.SearchActive.ActiveOnly, 
                                                                                StockItemEnums.SearchUnique.ItemUnique, 
                                                                                string.Empty, 
                                                                                StockItemEnums.SearchType.HireSaleDamageSalesCharges, 
                                                                                string.Empty, 
                                                                                StockItemIdentifierEnum.Barcode,
                                                                                string.Empty,
                                                                                false,
                                                                                false,
                                                                                false,
                                                                                false);
            if (stockItem != null)
            {
                item.ItemNo = stockItem.ItemNo;
                item.ItemDesc = stockItem.Description;
                item.Unique = stockItem.Unique;

                // Offline there is no contract search, so a line scanned without a contract cannot
                // be checked.
                if (!string.IsNullOrEmpty(item.Contract))
                {
                    CommonData.Models.Contract contract = contractHelper.GetContract(item.Contract);

                    if (contract != null)
                    {
                        item.Account = contract.Acct;
                        item.AccountName = contract.AcctName;
                        item.DelName = contract.DelName;
                        item.TheirRef = contract.TheirRef;

                        double quantity = 0;
                        // Off-not-checked lines also count as on site only when OffHireToOHNC is
                        // off.
                        bool offCheck = !Session.SystemOptions.OffHireToOHNC;

                        foreach (ContractItem contractItem in contract.Items)
                        {
                            if (contractItem.ItemNo == stockItem.ItemNo)
                            {
                                if (contractItem.Status == ContractItem.StatusEnum.On ||
                                        (offCheck && contractItem.Status == ContractItem.StatusEnum.OffNotChecked))
                                {
                                    double itemOnSite = 0d;

                                    itemOnSite = contractItem.QtyOnSite;

                                    // Sums every matching line. Example: two lines on site with 2
                                    // and 1 give QuantityOnSite 3.
                                    quantity += itemOnSite;

                                    if (contractItem.Type == ContractItem.TypeEnum.SaleItem)
                                    {
                                        item.IsSale = true;
                                    }

                                    if (contractItem.Metered)
                                    {
                                        item.Metered = contractItem.Metered;
                                        item.Meter = (double)stockItem.Meter;
                                    }
                                }
                            }
                        }

                        // A total of 0 means the item is not on site on this contract.
                        if (quantity > 0)
                        {
                            item.QuantityOnSite = quantity;
                            item.Status = ItemOffHireItem.StatusEnum.OK;
                        }
                        else
                        {
                            item.Status = ItemOffHireItem.StatusEnum.Error;
                            item.Details = textManager.ItemNotFound();
                        }
                    }
                    else
                    {
                        item.Status = ItemOffHireItem.StatusEnum.Error;
                        item.Details = textManager.ContractNotFound();
                    }
                }
                else
                {
                    item.Status = ItemOffHireItem.StatusEnum.Error;
                    item.Details = textManager.OffHireOfflineNoContract();
                }
            }
            else
            {
                item.Status = ItemOffHireItem.StatusEnum.Error;
                item.Details = textManager.ItemNotFound();
            }
        }

        /// <summary>
        /// Asks the current worker to stop, under the lock so it does not race with a dequeue; the
        /// method does not wait for the thread to end.
        /// </summary>
        private void StopWorkerThread()
        {
			lock (itemOffHireLock)
			{
                StoppableThread currentWorkerThread = workerThread;

                if (currentWorkerThread == null)
                    return;

                currentWorkerThread.Stop();
			}
		}

        /// <summary>
        /// Builds a pipe-wrapped, comma-separated list. Example: A and B give "|A|,|B|"; no
        /// contracts give an empty string.
        /// </summary>
        private string GetContractIn()
        {
            StringBuilder contractIn = new StringBuilder();

            for (var i = 0; i < scannedContracts.Count; i++)
            {
                contractIn.Append("|");
                contractIn.Append(scannedContracts[i]);
                contractIn.Append("|");

                if (i != scannedContracts.Count - 1)
                {
                    contractIn.Append(",");
                }
            }

            return contractIn.ToString();
        }

        /// <summary>
        /// JSON array of the item numbers on OK lines. In corporate retain-contract mode it lists
        /// unique items only, because bulk items go through GetItemContsIn with their contract.
        /// </summary>
        private string GetItemsIn()
        {
            List<string> itemsList = new List<string>();

            lock (itemOffHireLock)
            {
                if (!Session.MobileSystemOptions.OHRetainContractNumber || Session.IsOffice)
                {
                    itemsList = (from a in State.Items
                                     where !string.IsNullOrWhiteSpace(a.ItemNo) && a.Status == ItemOffHireItem.StatusEnum.OK
                                     select a.ItemNo).ToList();
                }
                else
                {
                    itemsList = (from a in State.Items
                                 where !string.IsNullOrWhiteSpace(a.ItemNo) && a.Status == ItemOffHireItem.StatusEnum.OK && a.Unique == true
                                     select a.ItemNo).ToList();
                }
            }

            return JsonConvert.SerializeObject(itemsList);
        }

        /// <summary>
        /// In retain-contract mode, a JSON array of "ItemNo|Contract" for bulk OK lines; otherwise
        /// "[]".
        /// </summary>
        private string GetItemContsIn()
        {
            List<string> itemsList = new List<string>();

            if (Session.MobileSystemOptions.OHRetainContractNumber)
            {
                lock (itemOffHireLock)
                {
                    itemsList = (from a in State.Items
                                    where !string.IsNullOrWhiteSpace(a.ItemNo) && a.Status == ItemOffHireItem.StatusEnum.OK && a.Unique == false
                                    select a.ItemNo + "|" + a.Contract).ToList();
                }
            }

            return JsonConvert.SerializeObject(itemsList);
        }

        /// <summary>
        /// Recreates the list from the OK lines only, matching what ProcessItem adds during
        /// scanning.
        /// </summary>
        private void ReloadScannedContracts()
        {
            scannedContracts = new List<string>();
            foreach (ItemOffHireItem item in State.Items)
            {
                if (item.Status == ItemOffHireItem.StatusEnum.OK)
                {
                    scannedContracts.Add(item.Contract);
                }
            }
        }

        /// <summary>
        /// Spreads the line's lost, damaged and OK quantities, in that order, across matching
        /// contract lines that are on site, ordered by descending Status, saving one off-hire per
        /// line that takes something. Any quantity left over marks the line Error.
        /// </summary>
        private void ProcessOffHireItem(CommonData.Models.Contract contract, ItemOffHireItem item, DateTime offHireDate, string workshopJobItemRecid = "")
        {
            var itemOk = item.QuantityOK;
            var itemDamaged = item.QuantityDamaged;
            var itemLost = item.QuantityLost;

            foreach (ContractItem contractItem in contract.Items.Where(x => x.ItemNo == item.ItemNo && (x.Status == ContractItem.StatusEnum.On || x.Status == ContractItem.StatusEnum.OffNotChecked)
                    && x.QtyOnSite > 0).OrderByDescending(x => x.Status))
            {
                double takeOkAmount = 0;
                double takeDamagedAmount = 0;
                double takeLostAmount = 0;

                double onSite = contractItem.QtyOnSite;
                // Example: a first contract line with 2 on site and the item has lost 0, damaged 1
                // and OK 3. This line takes 0 lost, 1 damaged and 1 OK, so 2 OK remain for the
                // next line.
                takeLostAmount = CalculateOffHireQuantities(ref onSite, ref itemLost);
                takeDamagedAmount = CalculateOffHireQuantities(ref onSite, ref itemDamaged);
                takeOkAmount = CalculateOffHireQuantities(ref onSite, ref itemOk);

                // A zero-quantity save still runs for sale lines marked sold-not-returned, so the
                // sold quantity is booked with nothing returned.
                if ((takeOkAmount + takeDamagedAmount + takeLostAmount > 0) || ((takeOkAmount + takeDamagedAmount + takeLostAmount) == 0 && item.SalesItemsSold && Session.SystemOptions.OHSaleItemsAsSoldNotReturned))
                {
                    SaveOffHire(contractItem, item, takeOkAmount, takeDamagedAmount, takeLostAmount, OffHireEnums.Source.StockItemScan, offHireDate, "", workshopJobItemRecid);
                    item.Status = ItemOffHireItem.StatusEnum.OffHired;
                }

            }

            // Units the contract lines could not absorb turn the line into an Error, even when
            // earlier contract lines were already saved.
            if (itemOk + itemDamaged + itemLost > 0)
            {
                ShowProcessingError(item, textManager.OffHireQuantityNotFound());
            }
        }

        private void ShowProcessingError(ItemOffHireItem item, string details)
        {
            item.Status = ItemOffHireItem.StatusEnum.Error;
            item.Details = details;

            RaiseItemUpdated(item);
        }

        /// <summary>
        /// Takes as much as both sides allow and lowers both by that amount. Example: 3 on site and
        /// 5 wanted returns 3, leaving 0 on site and 2 wanted. Zero or negative inputs return 0.
        /// </summary>
        private double CalculateOffHireQuantities(ref double itemQuantity, ref double takeQuantity)
        {
            if (takeQuantity <= 0 || itemQuantity <= 0)
                return 0;

            var result = Math.Min(takeQuantity, itemQuantity);

            itemQuantity = itemQuantity - result;
            takeQuantity = takeQuantity - result;
            return result;
        }

        /// <summary>
        /// Only lines saved to a contract are removed; Error lines are kept.
        /// </summary>
        private void RemoveProcessedItems()
        {
            State.Items.RemoveAll(x => x.Status == ItemOffHireItem.StatusEnum.OffHired);
            RaiseItemsUpdated();
        }

        /// <summary>
        /// Raises a warning event for each of the item's contract lines that has supplier recalls.
        /// Nothing happens when the feature is off or when off-hires go to OHNC.
        /// </summary>
        private void ActionSupplierRecalls(CommonData.Models.Contract contract, ItemOffHireItem item)
        {
            if (!Session.SystemOptions.SupplierRecallFunctionality)
                return;

            var items = contract.Items.Where(a => a.ItemNo == item.ItemNo).ToList();

            foreach (ContractItem contractItem in items)
            {
                if (contractItem.SupplierRecalls.Count > 0 && !Session.SystemOptions.OffHireToOHNC)
                {
                    SupplierRecallWarningPostBack postback = BuildPostback(item, contractItem.SupplierRecalls);
                    SupplierRecallsFound?.Invoke(this, new SupplierRecallsFoundEventArgs(postback));
                }
            }
        }

        /// <summary>
        /// Declining does nothing. Accepting queues STKU_AD_HOC_ACTION_STOCK_REGISTER with book-in
        /// parameters for the item. The message type depends on whether the item is unique.
        /// </summary>
        private SupplierRecallWarningPostBack BuildPostback(ItemOffHireItem item, List<SupplierRecallDTO> supplierRecalls)
        {
            void DontBookInToService()
            {
                
            }

            var postBackType = item.Unique ? SupplierRecallEnums.SupplierRecallMessageType.itemReturned : SupplierRecallEnums.SupplierRecallMessageType.bulkItemsReturned;
            var postback = new SupplierRecallWarningPostBack(DontBookInToService, () => {

                var json = JsonConvert.SerializeObject(ItemHelperCorporate.BuildBookinParameters(item.ItemNo, Session));

                var transaction = new Transaction(TransactionType.STKU_AD_HOC_ACTION_STOCK_REGISTER);
                transaction.Parameters.Add(ParameterType.BookinPostBackParams, json);

                Session.SaveTransaction(transaction);

            }, postBackType, supplierRecalls, item.ItemNo, item.ItemDesc);

            return postback;
        }

        /// <summary>
        /// Lets the screen ask its subscribers to report a scan error for the item carried in the
        /// args.
        /// </summary>
        public void RaiseReportScanErrorBtnClicked(ReportScanErrorEventArgs args)
        {
            ReportScanErrorBtnClicked?.Invoke(this, args);
        }

        /// <summary>
        /// Returns true only when State.Date is on or after both the contract start and the line's
        /// hire date; ProcessOffHires rejects the line when it returns false.
        /// </summary>
        public bool isOffHireDateBeforeStartDate(CommonData.Models.Contract contract, ItemOffHireItem item)
        {
            if (State.Date < contract.StartDate || State.Date < item.HireDate)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Searches order numbers by free text and returns an empty list when the transaction
        /// fails.
        /// </summary>
        public List<OurOrdNoSearchResult> SearchForOurOrdNo(string searchText)
        {
            List<OurOrdNoSearchResult> data = null;
            var parameters = new TextSearchParameter { SearchText = searchText };

            JSONResult jsonResult = Session.ExecuteTransaction<TextSearchParameter>(
                TransactionType.GET_OH_OFFICE_DESP_STOCK_CONTRACT_NUMBERS, 
                parameters);

                if (jsonResult.Success)
                    data = JsonConvert.DeserializeObject<List<OurOrdNoSearchResult>>(jsonResult.DataString);

            return data ?? new List<OurOrdNoSearchResult>();
        }
        /// <summary>
        /// Asks the server about the item number and returns its decimal answer, or 0 when the call
        /// fails; ProcessOffHires treats 1 as unique.
        /// </summary>
        public decimal SearchForExtXh(string searchText)
        {
            decimal val = 0;
            var parameters = new TextSearchParameter { SearchText = searchText };

            var jsonResult = Session.ExecuteTransaction<TextSearchParameter>(
                TransactionType.GET_OH_OFFICE_DESP_CHECK_UNIQUE_EXT_XH,
                parameters);

                if (jsonResult.Success)
                    val = JsonConvert.DeserializeObject<decimal>(jsonResult.DataString);

            return val;
        }

        /// <summary>
        /// Carries the line the scan error report refers to.
        /// </summary>
        public class ReportScanErrorEventArgs : System.EventArgs
        {
            public ItemOffHireItem item { get; set; }
        }

        #endregion;

        /// <summary>
        /// The item itself is passed as the first argument, not the controller, so handlers can
        /// refresh that row directly.
        /// </summary>
        public delegate void ItemUpdatedHandler(ItemOffHireItem item, bool showDetail);
    }
}
