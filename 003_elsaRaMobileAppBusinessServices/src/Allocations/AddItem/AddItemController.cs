/*
 * Runs the add-item step of a sale or hire allocation. An item number is looked up as a stock
 * item, checked, copied into the shared State and, after stock and service-due checks, appended to
 * AddedItemsList. Initialize must run before any search, because it loads State, the state key and
 * the order or contract number from the app database. Results reach the UI only through events:
 * messages, sounds, advanced search, form refresh and service-due prompts. Some flows resume
 * through postback objects or ProcessServiceDueResults, which call AddItemToList again with
 * overrides set, and GetAvailableParentItems fills the list that GetParentItemNo indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocation.Sales;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Searcher;
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;
using static elsaRa.Mobile.AppBusinessServices.EventArgClasses.AllocationItemServiceWarningEventArgs;
using static elsaRa.Mobile.CommonData.Enums.StockItemEnums;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.AddItem
{
    /// <summary>
    /// Builds the list of items for one allocation. Callers subscribe to its events to show prompts
    /// and refresh the form, and read the result through AddedItemsList or GetAddedItemsJson.
    /// </summary>
    public class AddItemController
    {
        protected readonly IAppServices session;
        /// <summary>
        /// True for a sale order allocation and false for hire. It selects which allocation state,
        /// helper, stock check and service-due screen is used throughout.
        /// </summary>
        protected readonly bool sale;
        /// <summary>
        /// Key of the loaded sale or hire allocation state, set by Initialize. It is copied into
        /// each AddedItem and used to gather pending items for stock checks.
        /// </summary>
        protected string stateKey;
        /// <summary>
        /// Order or contract number set by Initialize and stamped on each added item as Contno.
        /// </summary>
        protected string contNo;
        /// <summary>
        /// Hire depot of the contract, set only on the hire path of Initialize when a contract
        /// number exists.
        /// </summary>
        protected string hireDepot;
        /// <summary>
        /// Container that non-container items are placed in; an empty string when none was given.
        /// </summary>
        protected readonly string currentContainer;
        /// <summary>
        /// When true, new items get the container item group and parentContainer as their
        /// container, and the stock check is skipped.
        /// </summary>
        private readonly bool isContainer;
        private readonly string parentContainer;
        private readonly IContractHelper contractHelper;
        private readonly IStockItemAvailabilityHelper availabilityHelper;
        private readonly IOrderHelper orderHelper;
        private readonly IServiceDueHelper serviceDueHelper;
        /// <summary>
        /// Item numbers stored in the same order as the keys returned by GetAvailableParentItems;
        /// null until that method first runs.
        /// </summary>
        private List<string> parentItemNumbers;
        /// <summary>
        /// Maps the type spinner index to a StockItemType value for the advanced search; it is
        /// filled in the constructor.
        /// </summary>
        protected Dictionary<int, Func<int>> searchTypeEnumAsInt;
        
        /// <summary>
        /// Items accepted in this session, in the order they were added.
        /// </summary>
        public List<AddedItem> AddedItemsList { get; set; } = new List<AddedItem>();

        /// <summary>
        /// The four helpers are required and throw ArgumentNullException on null; session is stored
        /// without a check. Null or empty container names are stored as empty strings.
        /// </summary>
        public AddItemController(IAppServices session,
                                 bool sale,
                                 string currentContainer,
                                 bool isContainer,
                                 string parentContainer,
                                 IContractHelper contractHelper,
                                 IStockItemAvailabilityHelper availabilityHelper,
                                 IOrderHelper orderHelper,
                                 IServiceDueHelper serviceDueHelper)
        {
            this.session = session;
            this.sale = sale;
            // GetItemTypes reads the sale field, so it must run after that field is assigned.
            GetItemTypes();
            this.currentContainer = currentContainer;
            this.isContainer = isContainer;
            this.contractHelper = contractHelper ?? throw new ArgumentNullException(nameof(contractHelper));
            this.availabilityHelper = availabilityHelper ?? throw new ArgumentNullException(nameof(availabilityHelper));
            this.orderHelper = orderHelper ?? throw new ArgumentNullException(nameof(orderHelper));
            this.serviceDueHelper = serviceDueHelper ?? throw new ArgumentNullException(nameof(serviceDueHelper));
            this.currentContainer = !string.IsNullOrEmpty(currentContainer) ? this.currentContainer = currentContainer : string.Empty;
            this.parentContainer = !string.IsNullOrEmpty(parentContainer) ? this.parentContainer = parentContainer : string.Empty;
        }

        /// <summary>
        /// Warning kinds sent to ShowMessage subscribers; RaiseShowMessage sends each one with
        /// MessageType.Warning.
        /// </summary>
        public enum Message
        {
            InsufficientStock = 0,
            ItemAlreadyOnContract = 1,
            ParentDoesntExistOnContract = 2,
            UniqueItemAlreadyAdded = 3,
            UniqueItemAlreadyOnContract = 4,
            HireDepotNotCurrentDepot = 5
        }

        /// <summary>
        /// Fires after a unique, non-container item is loaded, unless a corporate session with
        /// mandatory meter reading is loading a metered item for hire.
        /// </summary>
        public event EventHandler<System.EventArgs> UniqueItemFound;
        public event EventHandler FormStateChanged;
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;
        public event EventHandler<ShowMessageEnumEventArgs<Message>> ShowMessage;
        public event EventHandler<System.EventArgs> ShowOverrideMessage;
        /// <summary>
        /// Raised on the office path when any service is overdue, carrying the item number and the
        /// names of the overdue services.
        /// </summary>
        public event EventHandler<AllocationItemServiceNeededEventArgs> BookIntoService;
        /// <summary>
        /// Raised on the office path for services inside their warning period; the args carry a
        /// postback that re-adds the item with both overrides.
        /// </summary>
        public event EventHandler<AllocationItemServiceWarningEventArgs> ProcessServiceWarnings;
        public event EventHandler<ItemSearchEventArgs> ItemUnAllocatable;
        public event EventHandler<PlaySoundEventArgs> PlaySound;
        /// <summary>
        /// This event and the next two serve the corporate path of AreAnyServicesDue and
        /// ProcessServiceDueResults.
        /// </summary>
        public event EventHandler<AllocationItemServiceDueWarningEventArgs> ServiceDueWarning;
        public event EventHandler<AllocationItemServiceDueWarningEventArgs> CountryLevelServiceDueWarning;
        public event EventHandler<AllocationItemServiceDueWarningEventArgs> BookCountryLevelIntoService;

        /// <summary>
        /// Form state shared with the UI. ClearParentItem and ClearAddedItem replace the whole
        /// instance, so a caller holding an old instance will not see later changes.
        /// </summary>
        public AddItemState State { get; set; }

        /// <summary>
        /// Loads State and the matching allocation state. For a non-blank order or contract number,
        /// it also fetches that record to set IsQuote, and on the hire path it also stores the hire
        /// depot.
        /// </summary>
        public void Initialize()
        {
            State = session.DBApp.LoadSingle<AddItemState>();

            if (sale)
            {
                var saleAllocationState = session.DBApp.LoadSingle<SaleAllocationState>();
                stateKey = saleAllocationState.Key;
                contNo = saleAllocationState.OrderNo;
                // A blank order number leaves IsQuote as loaded with State.
                if (!string.IsNullOrWhiteSpace(contNo))
                {
                    var order = orderHelper.GetOrder(contNo, true);
                    State.IsQuote = order.IsQuote;
                }
            }
            else
            {
                HireAllocationState hireAllocationState = session.DBApp.LoadSingle<HireAllocationState>();
                stateKey = hireAllocationState.Key;
                contNo = hireAllocationState.ContNo;

                if (!string.IsNullOrWhiteSpace(contNo))
                {
                    var contract = contractHelper.GetContract(contNo, true);
                    State.IsQuote = contract.IsQuote;
                    hireDepot = contract.HireDepot;
                }
            }
        }

        /// <summary>
        /// parentItemId is a key from the last GetAvailableParentItems call. Before that call the
        /// list is null, and a key past the end throws ArgumentOutOfRangeException.
        /// </summary>
        public string GetParentItemNo(int parentItemId) => parentItemNumbers[parentItemId];

        /// <summary>
        /// Routes to the parent-item search or to the protected item search overload, passing
        /// overrideSearchConfig through to the stock lookup.
        /// </summary>
        public bool SearchForItem(string itemNo, bool isParentItem, bool overrideSearchConfig = false)
        {
            return isParentItem ? SearchForParentItem(itemNo, overrideSearchConfig) : SearchForItem(itemNo, overrideSearchConfig);
        }

        /// <summary>
        /// Builds a numbered pick list of possible parents. Contract items on State.ContNo come
        /// first, filtered to top-level lines with an empty InspPARITEM, installed or stock items,
        /// and a status of reserved, not applicable or out on hire. Stored added items for the
        /// contract with no parent follow. Keys run on across both groups: two contract items and
        /// one added item give keys 0, 1 and 2, and GetParentItemNo(2) returns the added item's
        /// number.
        /// </summary>
        public Dictionary<int, string> GetAvailableParentItems()
        {
            var parentItems = new Dictionary<int, string>();
            var items = session.DBData.GetTable<ContractItem>().Where(x => x.ContNo == State.ContNo
                                                                             && x.InspPARITEM == string.Empty
                                                                             && (x.Type == ContractItem.TypeEnum.INSTALLEDITEM
                                                                                 || x.Type == ContractItem.TypeEnum.STOCKITEM)
                                                                             && (x.Status == ContractItem.StatusEnum.RESERVED
                                                                                    || x.Status == ContractItem.StatusEnum.NOTAPPLICABLE
                                                                                    || x.Status == ContractItem.StatusEnum.OUTONHIRE)
                                                                      ).ToList();
            // A null or empty ParentRecId both count as having no parent.
            var addedItems = session.DBApp.GetTable<AddedItem>().Where(x => x.Contno == State.ContNo
                                                                            && (x.ParentRecId == string.Empty || x.ParentRecId == null)).ToList();
            // The list is rebuilt on every call, so ids from an earlier call follow the new order.
            parentItemNumbers = new List<string>();
            var i = 0;

            foreach (var item in items)
            {
                parentItems.Add(i, $"{item.ItemNo} - {item.Description}");
                parentItemNumbers.Add(item.ItemNo);
                i++;
            }

            foreach (var addedItem in addedItems)
            {
                parentItems.Add(i, $"{addedItem.ItemNo} - {addedItem.Description}");
                parentItemNumbers.Add(addedItem.ItemNo);
                i++;
            }

            return parentItems;
        }

        /// <summary>
        /// Validates the loaded item, builds an AddedItem from State and the allocation fields,
        /// appends it, then resets State. It returns false without touching the list when
        /// IsNewItemValid fails; in that case a prompt event has already been raised.
        /// </summary>
        public bool AddItemToList(bool overrideShortage, bool overrideServiceDue = false, string servicesOverridden = "")
        {
            if (!IsNewItemValid(overrideShortage, overrideServiceDue)) return false;

            // Meter values are kept only for corporate sessions with mandatory meter reading on
            // allocation; otherwise they are false and 0. servicesOverridden is kept only when the
            // session is corporate, corporate service-due validation and alternate service types
            // are on, and the session is online.
            AddedItem newItem = new AddedItem()
            {
                ItemNo = State.ItemNo,
                Quantity = State.Quantity,
                Description = State.ItemDescription,
                OverrideShortage = overrideShortage,
                ItemDepot = State.ItemDepot,
                StateKey = stateKey,
                Contno = contNo,
                ParentRecId = State.ParentContItemRecId,
                Metered = session.IsCorporate && session.MobileSystemOptions.MandatoryMeterReadingAllocation ? State.Metered : false,
                Meter = session.IsCorporate && session.MobileSystemOptions.MandatoryMeterReadingAllocation ? State.Meter : 0,
                NewMeter = session.IsCorporate && session.MobileSystemOptions.MandatoryMeterReadingAllocation ? State.NewMeter : 0,
                ServicesOverridden = session.IsCorporate && 
                                     session.MobileSystemOptions.ValidateServiceDueAllocationsCorp && 
                                     session.SystemOptions.AlternateServiceTypes && 
                                     session.Online ? servicesOverridden : string.Empty
            };

            // A container item takes the configured container item group and sits in the parent
            // container. Any other item goes into the current container, where an empty string
            // means none.
            if (isContainer)
            {
                newItem.ItemGroup = session.MobileSystemOptions.ContainerItemGroup;
                newItem.Container = parentContainer;
            }
            else
            {
                newItem.Container = currentContainer;
            }

            AddedItemsList.Add(newItem);
            // Runs after the add, so the next scan starts with an empty item but keeps the same
            // type, contract and parent.
            ClearAddedItem();
            return true;
        }

        /// <summary>
        /// Remove uses AddedItem's equality and does nothing when no match is found; the form
        /// refresh is raised either way.
        /// </summary>
        public void CancelAddedItem(AddedItem item)
        {
            AddedItemsList.Remove(item);
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Searches as a plain item with overrideSearchConfig true, then adds without a shortage
        /// override. Stock and service checks still apply, so a prompt event may fire and false be
        /// returned.
        /// </summary>
        public bool AutoAddItem(string itemNo)
        {
            var result = false;

            if (SearchForItem(itemNo, false, true))
            {
                result = AddItemToList(false);
            }

            return result;
        }

        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Resets State and keeps only the type spinner index and contract number, so any loaded
        /// parent, item and service-due list are dropped.
        /// </summary>
        public void ClearParentItem()
        {
            var currentItemType = State.TypeSpinnerIndex;
            var contractNo = State.ContNo;
            State = new AddItemState
            {
                TypeSpinnerIndex = currentItemType,
                ContNo = contractNo
            };
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Serialises the in-memory list with Json.NET's default settings.
        /// </summary>
        public string GetAddedItemsJson()
        {
            return JsonConvert.SerializeObject(AddedItemsList);
        }

        /// <summary>
        /// Default lookup for a plain item. The search type comes from State, then the result is
        /// checked and loaded into State by ProcessStockItemSearchResult.
        /// </summary>
        protected virtual bool SearchForItem(string itemNo, bool overrideSearchConfig = false)
        {
            var searchType = GetAddItemSearchType();
            var item = GetStockItem(itemNo, searchType, overrideSearchConfig);
            return ProcessStockItemSearchResult(itemNo, item);
        }

        /// <summary>
        /// Collection mode always searches collected items. Otherwise spinner index 0 gives
        /// IDNETIFIERONLY, 2 gives ACCESSORY, and any other index, for example 1, gives COLLECTED.
        /// </summary>
        protected SearchType GetAddItemSearchType()
        {
            if (State.Collection) return SearchType.COLLECTED;
            var searchType = State.TypeSpinnerIndex == 0 ? SearchType.IDNETIFIERONLY :
                State.TypeSpinnerIndex == 2 ? SearchType.ACCESSORY : SearchType.COLLECTED;
            return searchType;
        }

        /// <summary>
        /// Returns false with a negative beep in three cases: no item was found (the advanced
        /// search is opened), the item is unallocatable, or a unique item fails the duplicate
        /// check. On success, State holds the item and the form is refreshed.
        /// </summary>
        protected bool ProcessStockItemSearchResult(string itemNo, StockItem item)
        {
            if (item == null)
            {
                RaiseShowAdvancedSearch(itemNo, false);
                RaisePlaySound(SoundType.BeepNegative);
                return false;
            }

            if (item.IsItemUnAllocatable())
            {
                RaiseItemIsUnallocatable(new ItemSearchEventArgs(item));
                RaisePlaySound(SoundType.BeepNegative);
                return false;
            }

            // Only unique items go through the duplicate check, and IsUniqueItemValid raises its
            // own message.
            if (item.Unique && !IsUniqueItemValid(item))
            {
                RaisePlaySound(SoundType.BeepNegative);
                return false;
            }

            UpdateStateProperties(item);

            if (item.Unique && !item.IsContainer &&
                (!session.IsCorporate || !session.MobileSystemOptions.MandatoryMeterReadingAllocation || !item.Metered || sale))
            {
                UniqueItemFound?.Invoke(this, EventArgs.Empty);
                RaisePlaySound(SoundType.BeepPositive);
            }

            RaiseFormStateChanged();

            return true;
        }

        /// <summary>
        /// First rejects an item already in this session's list. It then rejects one matched on the
        /// contract or among the stored added items for State.ContNo, and each rejection raises a
        /// different message.
        /// </summary>
        private bool IsUniqueItemValid(StockItem item)
        {
            if (AddedItemsList.Any(a => a.ItemNo == item.ItemNo))
            {
                RaiseShowMessage(Message.UniqueItemAlreadyAdded);
                return false;
            }

            var isAlreadyOnContact = session.DBData.GetTable<ContractItem>()
                .Any(x => x.ContNo == State.ContNo && x.ItemNo == item.ItemNo && item.StatusCode != (int)ContractItem.StatusEnum.OUTONHIRE);

            var isOnProvisionalList = session.DBApp.GetTable<AddedItem>()
                .Any(x => x.Contno == State.ContNo && x.ItemNo == item.ItemNo && item.StatusCode != (int)ContractItem.StatusEnum.OUTONHIRE);

            if (isAlreadyOnContact || isOnProvisionalList)
            {
                RaiseShowMessage(Message.UniqueItemAlreadyOnContract);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks the item up as a parent, or as collected stock in collection mode. It accepts the
        /// item only if a contract line on State.ContNo matches with status reserved, not
        /// applicable or out on hire. That line's InspRECID becomes ParentContItemRecId, which
        /// later AddedItems carry as ParentRecId. When the lookup returns null, the advanced search
        /// opens and no form refresh is raised.
        /// </summary>
        private bool SearchForParentItem(string itemNo, bool overrideSearchConfig = false)
        {
            var result = false;
            var searchType = State.Collection ? SearchType.StockCollected : SearchType.ParentItem;

            var item = GetStockItem(itemNo, searchType, overrideSearchConfig);

            if (item == null)
            {
                RaiseShowAdvancedSearch(itemNo, true);
                return result;
            }

            var parentCheckItem = GetParentContItem(item);
            if (parentCheckItem != null)
            {
                State.State = AddItemState.FormState.ParentItemLoaded;
                State.ParentItemNo = item.ItemNo;
                State.ParentContItemRecId = parentCheckItem.InspRECID;
                result = true;
            }
            else
            {
                RaiseShowMessage(Message.ParentDoesntExistOnContract);
            }

            RaiseFormStateChanged();

            return result;
        }

        /// <summary>
        /// Every lookup uses the session depot and the active and unique filters, and matches on
        /// item number or identifier; only the search type and the config override vary.
        /// </summary>
        private StockItem GetStockItem(string itemNo, SearchType searchType, bool overrideSearchConfig = false)
        {
            return ItemHelper.GetProductSpecificInstance(session)
                .GetItem(itemNo,
                    session.Depot,
                    SearchActive.ACTIVE,
                    SearchUnique.UNIQUE,
                    string.Empty,
                    searchType,
                    string.Empty,
                    StockItemIdentifierEnum.ItemNoOrIdentifier,
                    string.Empty,
                    false,
                    overrideSearchConfig);
        }

        /// <summary>
        /// Keeps the type, contract, parent and accessory flag, so further items can be added under
        /// the same parent one after another.
        /// </summary>
        private void ClearAddedItem()
        {
            var currentItemType = State.TypeSpinnerIndex;
            var contractNo = State.ContNo;
            var parentItemNo = State.ParentItemNo;
            var parentContItemRecId = State.ParentContItemRecId;
            var addingAsAccessory = State.AddingAsAccessory;
            State = new AddItemState
            {
                TypeSpinnerIndex = currentItemType,
                ContNo = contractNo,
                ParentItemNo = parentItemNo,
                ParentContItemRecId = parentContItemRecId,
                AddingAsAccessory = addingAsAccessory
            };
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Quantity starts at 1, and the new meter reading starts equal to the current reading; the
        /// cast to int drops any fraction.
        /// </summary>
        protected virtual void UpdateStateProperties(StockItem item)
        {
            State.State = AddItemState.FormState.ItemLoaded;
            State.ItemNo = item.ItemNo;
            State.ItemUnique = item.Unique;
            State.ItemDescription = item.Description;
            State.ItemDepot = item.Depot;
            State.Quantity = 1;
            State.Metered = item.Metered;
            State.Meter = (int)item.Meter;
            State.NewMeter = (int)item.Meter;
        }

        /// <summary>
        /// Skips the stock check when the shortage is overridden or a container is being added. The
        /// service-due check runs only if the stock check passed and service due is not overridden.
        /// A false result means a prompt event has already been raised.
        /// </summary>
        protected virtual bool IsNewItemValid(bool overrideShortage, bool overrideServiceDue = false)
        {
            var isItemValid = true;
            var containerAlreadyPresent = false;

            if (!overrideShortage && !isContainer)
            {
                isItemValid = CheckStock(ref containerAlreadyPresent);
            }

            if (isItemValid && !overrideServiceDue)
            {
                isItemValid = !AreAnyServicesDue();
            }

            return isItemValid;
        }

        /// <summary>
        /// Does nothing when no handler is attached. The type is Collected in collection mode and
        /// ParentItem for a parent search. Otherwise it is mapped from the spinner index, which
        /// must be 0, 1 or 2 or the dictionary lookup throws KeyNotFoundException.
        /// </summary>
        protected void RaiseShowAdvancedSearch(string searchText, bool parentItem)
        {
            if (ShowAdvancedSearchItem == null) return;
            StockItemType type;
            if (State.Collection)
            {
                type = StockItemType.Collected;
            }
            else if (parentItem)
            {
                type = StockItemType.ParentItem;
            }
            else
            {
                type = (StockItemType)searchTypeEnumAsInt[State.TypeSpinnerIndex]();
            }
            ShowAdvancedSearchItem.Invoke(
                this, new ShowAdvancedStockItemSearchEventArgs
                {
                    SearchText = searchText,
                    Type = type,
                    ParentItem = parentItem,
                    FromLoggedInDepot = session.MobileSystemOptions.OnlyAllocateToStockFromLoggedInDepot
                });
        }

        /// <summary>
        /// Pending items from the same allocation state key are passed in, so items already queued
        /// count against available stock. A sale checks the order, a collection checks
        /// State.ContNo's contract, and plain hire checks the allocation state's contract.
        /// UNAVAILABLEQTY and a non-container ALREADYADDED raise warnings, UNAVAILABLE raises
        /// ShowOverrideMessage, and any other result allows the add.
        /// </summary>
        private bool CheckStock(ref bool containerAlreadyPresent)
        {
            var stockChecker = new AllocationStockChecker(session, availabilityHelper);
            ItemAvailability stockAvailabilityEnum;

            if (sale)
            {
                var saleAllocationState = session.DBApp.LoadSingle<SaleAllocationState>();
                var order = orderHelper.GetOrder(saleAllocationState.OrderNo, true);
                var pendingItems = GetPendingItems(saleAllocationState.Key);
                stockAvailabilityEnum = stockChecker.CheckStockOrder(State.ItemNo, State.Quantity, State.ItemUnique, order, string.Empty, pendingItems);
            }
            else if (State.Collection)
            {
                var hireAllocationState = session.DBApp.LoadSingle<HireAllocationState>();
                var contract = contractHelper.GetContract(State.ContNo, true);
                var pendingItems = GetPendingItems(hireAllocationState.Key);
                stockAvailabilityEnum = stockChecker.CheckStockContract(State.ItemNo, State.Quantity, State.ItemUnique, contract, string.Empty, pendingItems, true);
            }
            else
            {
                var hireAllocationState = session.DBApp.LoadSingle<HireAllocationState>();
                var contract = contractHelper.GetContract(hireAllocationState.ContNo, true);
                var pendingItems = GetPendingItems(hireAllocationState.Key);
                stockAvailabilityEnum = stockChecker.CheckStockContract(State.ItemNo, State.Quantity, State.ItemUnique, contract, string.Empty, pendingItems, true);
            }

            var isOkToAdd = true;

            if (stockAvailabilityEnum == ItemAvailability.UNAVAILABLEQTY)
            {
                RaiseShowMessage(Message.InsufficientStock);
                isOkToAdd = false;
            }
            else if (stockAvailabilityEnum == ItemAvailability.ALREADYADDED)
            {
                if (isContainer)
                {
                    isOkToAdd = true;
                    containerAlreadyPresent = true;
                }
                else
                {
                    RaiseShowMessage(Message.ItemAlreadyOnContract);
                    isOkToAdd = false;
                }
            }
            else if (stockAvailabilityEnum == ItemAvailability.UNAVAILABLE)
            {
                ShowOverrideMessage?.Invoke(this, new System.EventArgs());
                isOkToAdd = false;
            }

            return isOkToAdd;
        }

        /// <summary>
        /// Returns true only after raising an event that needs an answer; false lets the add go
        /// ahead. The first test skips the check in five cases: office with service-due validation
        /// off, corporate unless corporate validation, alternate service types and online are all
        /// on, office sales, corporate sales without stock-shortage highlighting, and any
        /// collection.
        /// </summary>
        private bool AreAnyServicesDue()
        {
            if (session.MobileSystemOptions.ValidateServiceDueAllocations == false && session.IsOffice ||
                session.IsCorporate && (session.MobileSystemOptions.ValidateServiceDueAllocationsCorp == false ||
                                                session.SystemOptions.AlternateServiceTypes == false ||
                                                session.Online == false) ||
                sale && session.IsOffice || sale && session.IsCorporate && !session.SystemOptions.HighlightStockShortages || State.Collection)
            {
                return false;
            }

            // Overdue services, due before now, take priority and book the item into service. Only
            // when none is overdue are services past their warning start reported, with days till
            // due: a due date three days ahead gives 3.
            if (session.IsOffice)
            {
                var servicesDue = serviceDueHelper.GetItemServicesDue(State.ItemNo, State.ContNo).ToList();

                if (!servicesDue.Any()) return false;

                var overdueServices = servicesDue.Where(a => a.ServiceDue < DateTime.Now).ToList();

                if (overdueServices.Any())
                {
                    var servicesOverdue = overdueServices.Select(a => a.Name).ToArray();
                    BookIntoService?.Invoke(this, new AllocationItemServiceNeededEventArgs(State.ItemNo, servicesOverdue));
                    return true;
                }

                var servicesInWarningPeriod = servicesDue.Where(a => a.WarningPeriodStarts < DateTime.Now).ToList();

                if (servicesInWarningPeriod.Any())
                {
                    var messageComponent = servicesInWarningPeriod.Select(a => new MessageComponent
                    {
                        Name = a.Name,
                        DaysTillDue = (a.ServiceDue.Date - DateTime.Now.Date).Days
                    });

                    var servicesUpcoming = servicesInWarningPeriod.Select(a => a.Name).ToArray();
                    var postBack = new ServiceDueWarningAddItemPostBack(this);
                    ProcessServiceWarnings?.Invoke(this, new AllocationItemServiceWarningEventArgs(State.ItemNo, servicesUpcoming, messageComponent, postBack));
                    return true;
                }
            }
            else
            {
                // The corporate path asks for hire or sale checks from the sale flag and uses only
                // the first entry. A message-only entry with warning text raises ServiceDueWarning
                // with a postback carrying its override note. An entry with no text that is not
                // message-only stores the list in State and raises CountryLevelServiceDueWarning.
                // Any other combination falls through to false.
                var items = serviceDueHelper.GetItemServicesDueCorp(State.ItemNo, State.ContNo, !sale,
                                                                    sale, false, string.Empty, ServiceDueEnums.ServiceDueDepotTransferDirection.NONE);

                if (items.Any())
                {
                    var item = items.First();

                    if (!string.IsNullOrWhiteSpace(item?.WarningMessage) && item.MessageOnly)
                    {
                        var postBack = new ServiceDueWarningAddItemandOverrideNotePostBack(this, item.ServicesOverriddenForNote);
                        ServiceDueWarning?.Invoke(this, new AllocationItemServiceDueWarningEventArgs(item.WarningMessage, postBack, null,
                                                                                                     string.Empty, string.Empty,
                                                                                                     sale ? ServiceDueEnums.ScreenServiceDueFrom.SALEALLOCATION :
                                                                                                            ServiceDueEnums.ScreenServiceDueFrom.HIREALLOCATION));
                        return true;
                    }
                    else if (string.IsNullOrWhiteSpace(item?.WarningMessage) && !item.MessageOnly && items.Count > 0)
                    {
                        State.ServiceDueItems = items;
                        CountryLevelServiceDueWarning?.Invoke(this, new AllocationItemServiceDueWarningEventArgs(string.Empty, null, State.ServiceDueItems, State.ItemNo,
                                                                                                                 State.ItemDescription, sale ? ServiceDueEnums.ScreenServiceDueFrom.SALEALLOCATION :
                                                                                                                                            ServiceDueEnums.ScreenServiceDueFrom.HIREALLOCATION));
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        private void RaiseShowMessage(Message message)
        {
            ShowMessage?.Invoke(this, new ShowMessageEnumEventArgs<Message>(ShowMessageEventArgsBase.MessageType.Warning, message));
        }

        private void RaiseItemIsUnallocatable(ItemSearchEventArgs eventArgs)
        {
            ItemUnAllocatable?.Invoke(this, eventArgs);
        }

        protected void RaisePlaySound(SoundType soundType)
        {
            PlaySound?.Invoke(this, new PlaySoundEventArgs(soundType));
        }

        /// <summary>
        /// Beeps positive when the result has the ItemFound flag set, and negative otherwise.
        /// </summary>
        protected void RaisePlaySound(AllocationsItemSearcherBase.SearchResult searchResult)
        {
            SoundType? soundToBePlayed = null;

            if (searchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.ItemFound))
            {
                soundToBePlayed = SoundType.BeepPositive;
            }
            else if (searchResult != AllocationsItemSearcherBase.SearchResult.ItemFound)
            {
                RaisePlaySound(SoundType.BeepNegative);
            }

            if (soundToBePlayed.HasValue)
                PlaySound?.Invoke(this, new PlaySoundEventArgs(soundToBePlayed.Value));
        }

        /// <summary>
        /// Both sale and hire map spinner indexes 0, 1 and 2 to ParentItem, Collected and
        /// Accessory.
        /// </summary>
        private void GetItemTypes()
        {
            if (!sale)
            {
                searchTypeEnumAsInt =
                    new Dictionary<int, Func<int>>
                    {
                        {0,  () => (int)StockItemType.ParentItem},
                        {1, () => (int)StockItemType.Collected},
                        {2, () => (int)StockItemType.Accessory}
                    };
            }
            else
            {
                searchTypeEnumAsInt =
                    new Dictionary<int, Func<int>>
                    {
                        {0,  () => (int)StockItemType.ParentItem},
                        {1, () => (int)StockItemType.Collected},
                        {2, () => (int)StockItemType.Accessory}
                    };
            }
        }

        /// <summary>
        /// Returns the first contract line on State.ContNo with this item number and a status of
        /// reserved, not applicable or out on hire, or null if there is none.
        /// </summary>
        private ContractItem GetParentContItem(StockItem item) => (session.DBData.GetTable<ContractItem>().FirstOrDefault(
                                                                      x => x.ContNo == State.ContNo && x.ItemNo == item.ItemNo
                                                                      && (x.Status == ContractItem.StatusEnum.RESERVED
                                                                            || x.Status == ContractItem.StatusEnum.NOTAPPLICABLE
                                                                            || x.Status == ContractItem.StatusEnum.OUTONHIRE)));

        /// <summary>
        /// Handles the answer to the country-level prompt. SERVICENEEDED raises
        /// BookCountryLevelIntoService and then, not being OVERRIDDENANYWAY, also clears the parent
        /// item. OVERRIDDENANYWAY joins each entry's override note without a separator and adds the
        /// item with both overrides. Any other answer only clears.
        /// </summary>
        public void ProcessServiceDueResults(ServiceDueEnums.ServiceDueResult result)
        {
            if (result == ServiceDueEnums.ServiceDueResult.SERVICENEEDED)
            {
                BookCountryLevelIntoService?.Invoke(this, new AllocationItemServiceDueWarningEventArgs(string.Empty, null, State.ServiceDueItems,
                                                                                                       State.ItemNo, State.ItemDescription, sale ? ServiceDueEnums.ScreenServiceDueFrom.SALEALLOCATION :
                                                                                                                                                   ServiceDueEnums.ScreenServiceDueFrom.HIREALLOCATION));
            }

            if (result == ServiceDueEnums.ServiceDueResult.OVERRIDDENANYWAY)
            {
                string servicesOverriden = string.Empty;

                // ServiceDueItems was filled by AreAnyServicesDue before it raised
                // CountryLevelServiceDueWarning.
                foreach (var serviceDue in State.ServiceDueItems)
                {
                    servicesOverriden += serviceDue.ServicesOverriddenForNote;
                }

                // A successful add rebuilds State, which drops ServiceDueItems as well.
                AddItemToList(true, true, servicesOverriden);
            }
            else
            {
                ClearParentItem();
            }
        }

        /// <summary>
        /// Flattens the transaction inputs of prep list items and the stored added items for this
        /// state key into pairs of item number and quantity.
        /// </summary>
        private List<AllocationStockChecker.PendingItem> GetPendingItems(string key)
        {
            List<AllocationStockChecker.PendingItem> pendingItems = new List<AllocationStockChecker.PendingItem>();
            pendingItems.AddRange(session.DBApp.GetTable<ContractPrepListItem>().Where(g => g.StateKey == key)
                                           .SelectMany(
                                               g => g.TransactionInputs,
                                               (g, a) => new AllocationStockChecker.PendingItem(a.ItemNo, a.Quantity)));

            pendingItems.AddRange(session.DBApp.GetTable<AddedItem>().Where(i => i.StateKey == key).Select(i => new AllocationStockChecker.PendingItem(i.ItemNo, i.Quantity)));

            return pendingItems;
        }

        /// <summary>
        /// Postback for the office warning-period prompt; it re-adds the loaded item with shortage
        /// and service-due overrides and no override note.
        /// </summary>
        private class ServiceDueWarningAddItemPostBack : IControllerPostBack
        {
            private readonly AddItemController controller;

            public ServiceDueWarningAddItemPostBack(AddItemController controller)
            {
                this.controller = controller;
            }

            public void DoPostBack()
            {
                controller.AddItemToList(true, true);
            }
        }

        /// <summary>
        /// Postback for the corporate message-only warning; it does the same re-add but records the
        /// override note taken from the service-due entry.
        /// </summary>
        private class ServiceDueWarningAddItemandOverrideNotePostBack : IControllerPostBack
        {
            private readonly AddItemController controller;
            private readonly string servicesOverridden;

            public ServiceDueWarningAddItemandOverrideNotePostBack(AddItemController controller, string servicesOverridden)
            {
                this.controller = controller;
                this.servicesOverridden = servicesOverridden;
            }

            public void DoPostBack()
            {
                controller.AddItemToList(true, true, servicesOverridden);
            }
        }

    }
}
