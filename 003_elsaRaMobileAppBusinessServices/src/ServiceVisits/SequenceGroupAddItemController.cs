/*
 * Drives an add-item screen that lets a user scan or search stock items, check them against the
 * current contract and stock, and collect them into a pending list. The persisted AddItemState is
 * loaded in Initialize and must be loaded before any search or add call, because those calls all
 * read and write State. A search resolves a stock item, validates it and copies its details into
 * State. AddItemToList then checks quantity and stock and appends a RouteItemModel. The screen is
 * driven through events: messages, sounds, advanced-search requests and FormStateChanged after
 * each change to State.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Searcher;
using elsaRa.Mobile.AppBusinessServices.Allocation.Sales;
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.RouteModels;

namespace elsaRa.Mobile.AppBusinessServices.ServiceVisits
{
    public class SequenceGroupAddItemController
    {
        /// <summary>
        /// Warning codes raised through ShowMessage; every one is sent with the Warning message
        /// type by RaiseShowMessage.
        /// </summary>
        public enum Message
        {
            InsufficientStock,
            ItemAlreadyOnContract,
            ParentDoesntExistOnContract,
            UniqueItemAlreadyAdded,
            UniqueItemAlreadyOnContract,
            QuantityExceedsMaximum
        }

        protected readonly IAppServices session;
        protected readonly bool sale;
        /// <summary>
        /// Set only by Initialize in sale mode, from the loaded SaleAllocationState.
        /// </summary>
        protected string stateKey;
        protected string contNo;

        // Used when adding items from a parent container
        protected readonly string currentContainer;
        
        // Global capped at 32767 due to limitation of DR Interface
        private const int MaxQuantity = 32_767;

        /// <summary>
        /// Replaced in Initialize by a new list copied from State.AddedItems, so later changes here
        /// are not written back to State.AddedItems by this class.
        /// </summary>
        public List<RouteItemModel> AddedItemsList { get; set; } = new List<RouteItemModel>();

        /// <summary>
        /// Current state of the add item screen
        /// </summary>
        public AddItemState State { get; set; }

        private readonly bool isContainer;
        private readonly string parentContainer;
        private readonly IContractHelper contractHelper;
        private readonly IStockItemAvailabilityHelper availabilityHelper;
        private readonly IOrderHelper orderHelper;
        private readonly IServiceDueHelper serviceDueHelper;

        /// <summary>
        /// Filled by GetAvailableParentItems; entry n holds the item number for dropdown key n.
        /// </summary>
        private List<string> parentItemNumbers;

        /// <summary>
        /// Maps the indices 0, 1 and 2 to the integer values of the sales, rental and collection
        /// allocation search types.
        /// </summary>
        protected Dictionary<int, Func<int>> searchTypeEnumAsInt;

        public SequenceGroupAddItemController(IAppServices session, bool sale, string currentContainer, bool isContainer, string parentContainer, IContractHelper contractHelper,
            IStockItemAvailabilityHelper availabilityHelper, IOrderHelper orderHelper, IServiceDueHelper serviceDueHelper)
        {
            this.session = session;
            this.sale = sale;
            // GetItemTypes reads sale, so sale must be assigned before this call.
            GetItemTypes();

            this.currentContainer = currentContainer;

            this.isContainer = isContainer;
            // The four helpers must be supplied and throw ArgumentNullException when null; session
            // is stored without a check.
            this.contractHelper = contractHelper ?? throw new ArgumentNullException(nameof(contractHelper));
            this.availabilityHelper = availabilityHelper ?? throw new ArgumentNullException(nameof(availabilityHelper));
            this.orderHelper = orderHelper ?? throw new ArgumentNullException(nameof(orderHelper));
            this.serviceDueHelper = serviceDueHelper ?? throw new ArgumentNullException(nameof(serviceDueHelper));

            // Normalises a null container to an empty string, so later comparisons never meet
            // null.
            if (!string.IsNullOrEmpty(currentContainer))
            {
                this.currentContainer = currentContainer;
            }
            else
            {
                this.currentContainer = string.Empty;
            }

            if (!string.IsNullOrEmpty(parentContainer))
            {
                this.parentContainer = parentContainer;
            }
            else
            {
                this.parentContainer = string.Empty;
            }

        }

        public event EventHandler<EventArgs> UniqueItemFound;

        public event EventHandler FormStateChanged;

        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        public event EventHandler<ShowMessageEnumEventArgs<Message>> ShowMessage;

        public event EventHandler<EventArgs> ShowOverrideMessage;

        public event EventHandler<AllocationItemServiceNeededEventArgs> BookIntoService;

        public event EventHandler<AllocationItemServiceWarningEventArgs> ProcessServiceWarnings;

        public event EventHandler<ItemSearchEventArgs> ItemUnAllocatable;

        public event EventHandler<PlaySoundEventArgs> PlaySound;
        public event EventHandler<AllocationItemServiceDueWarningEventArgs> ServiceDueWarning;
        public event EventHandler<AllocationItemServiceDueWarningEventArgs> CountryLevelServiceDueWarning;
        public event EventHandler<AllocationItemServiceDueWarningEventArgs> BookCountryLevelIntoService;
        
        public void Initialize()
        {
            // State must be loaded here before any search, add or clear call, since those methods
            // dereference State.
            State = session.DBApp.LoadSingle<AddItemState>();

            if (sale)
            {
                var saleState = session.DBApp.LoadSingle<SaleAllocationState>();
                stateKey = saleState.Key;
                contNo = saleState.OrderNo;
                // A blank order number leaves IsQuote as it was loaded, without fetching an order.
                if (!string.IsNullOrWhiteSpace(contNo))
                {
                    var order = orderHelper.GetOrder(contNo, true);
                    State.IsQuote = order.IsQuote;
                }
            }
            
            // ToList makes a separate copy; a null AddedItems gives an empty list rather than
            // null.
            AddedItemsList = State.AddedItems?.ToList() ?? new List<RouteItemModel>();
        }

        private void GetItemTypes()
        {
            if (!sale)
            {
                searchTypeEnumAsInt = new Dictionary<int, Func<int>>
                {
                    { 0, () => (int)StockItemEnums.SearchType.SalesAllocation },
                    { 1, () => (int)StockItemEnums.SearchType.RentalAllocation },
                    { 2, () => (int)StockItemEnums.SearchType.CollectionAllocation },
                };
                return;
            }
            searchTypeEnumAsInt = new Dictionary<int, Func<int>>
            {
                { 0, () => (int)StockItemEnums.SearchType.SalesAllocation },
                { 1, () => (int)StockItemEnums.SearchType.RentalAllocation },
                { 2, () => (int)StockItemEnums.SearchType.CollectionAllocation },
            };
        }

        private void RaiseShowMessage(Message message)
        {
            // Subscribers are optional; with none the message is dropped silently.
            ShowMessage?.Invoke(this, new ShowMessageEnumEventArgs<Message>(ShowMessageEventArgsBase.MessageType.Warning,
                message));
        }

        public bool SearchForItem(string itemNo, bool isParentItem, bool overrideSearchConfig = false)
        {
            // Parent scans go to the parent lookup, which only fills the parent fields of State;
            // all other scans go through the overridable item search.
            return isParentItem ? SearchForParentItem(itemNo, overrideSearchConfig) : SearchForItem(itemNo, overrideSearchConfig);
        }

        /// <summary>
        /// Search for an parent item.
        /// </summary>
        /// <param name="itemNo"></param>
        /// <param name="overrideSearchConfig"></param>
        /// <returns>Always false; if no item is found an advanced search window will be shown</returns>
        private bool SearchForParentItem(string itemNo, bool overrideSearchConfig = false)
        {
            bool found = false;
            // Parent lookups always use the rental allocation search type, whatever the type
            // spinner shows.
            var searchType = StockItemEnums.SearchType.RentalAllocation;

            // Get Stock item first
            var item = GetStockItem(itemNo, searchType, overrideSearchConfig);

            if (item == null)
            {
                // An unknown item number opens the advanced search flagged as a parent search and
                // returns without raising FormStateChanged.
                RaiseShowAdvancedSearch(itemNo, true);
                return found;
            }
            
            var equivalentContractItem = GetParentContItem(item);

            if (equivalentContractItem != null)
            {
                // The contract item's record id is kept so that later added items can be linked to
                // this parent.
                State.State = AddItemState.FormState.ParentItemLoaded;
                State.ParentItemNo = item.ItemNo;
                State.ParentContItemRecId = equivalentContractItem.InspRECID;
            }
            else
            {
                RaiseShowMessage(Message.ParentDoesntExistOnContract);
            }

            // Raised both when the parent was found on the contract and when the warning was
            // shown, so the screen refreshes in either case.
            RaiseFormStateChanged();
            return found;
        }

        private StockItem GetStockItem(string itemNo, StockItemEnums.SearchType searchType,
            bool overrideSearchConfig = false)
        {
            // Searches the session depot for an active exact, unique-only match on item number;
            // overrideSearchConfig is passed on to bypass the configured search behaviour.
            return ItemHelper.GetProductSpecificInstance(session).GetItem(
                itemNo,
                session.Depot,
                StockItemEnums.SearchActive.ActiveExactOnly,
                StockItemEnums.SearchUnique.UniqueOnly,
                string.Empty,
                searchType,
                string.Empty,
                identifier: StockItemIdentifierEnum.ItemNo,
                overrideConfiguredSearch: overrideSearchConfig);
        }

        protected void RaiseShowAdvancedSearch(string searchText, bool parentItem)
        {
            // With no subscriber the method returns before building the arguments.
            if (ShowAdvancedSearchItem == null)
                return;

            var showAdvancedArgs = new ShowAdvancedStockItemSearchEventArgs
            {
                SearchText = searchText,
                Type = StockItemType.Rental,
                ParentItem = parentItem,
                FromLoggedInDepot = session.MobileSystemOptions.OnlyAllocateToStockFromLoggedInDepot,

            };

            ShowAdvancedSearchItem.Invoke(this, showAdvancedArgs);
        }

        public void RaiseFormStateChanged()
        {
            if (FormStateChanged != null)
                FormStateChanged(this, new EventArgs());
        }

        private ContractItem GetParentContItem(StockItem item)
        {
            // Returns the first contract line on the current contract with this item number in one
            // of three statuses, or null when none matches; a match in any other status is treated
            // as absent.
            return session.DBData.GetTable<ContractItem>().FirstOrDefault(
                x => x.ContNo == State.ContNo &&
                     x.ItemNo == item.ItemNo &&
                     (x.Status == ContractItem.StatusEnum.NotOnOrder ||
                      x.Status == ContractItem.StatusEnum.OrderAllReceived ||
                      x.Status == ContractItem.StatusEnum.AllOutOnContract));
        }

        /// <summary>
        /// Adds the item to the list, provided that doing so would not cause there to be insufficient stock.
        /// </summary>
        /// <returns>Whether or not we could add the item</returns>
        public bool AddItemToList(bool overrideShortage, bool overrideServiceDue = false, string servicesOverridden = "")
        {
            // This check must run before Convert.ToInt16 below. For example, a Quantity of 40000
            // returns false with QuantityExceedsMaximum here; without the check Convert.ToInt16
            // would throw OverflowException.
            if (State.Quantity > MaxQuantity)
            {
                RaiseShowMessage(Message.QuantityExceedsMaximum);
                return false;
            }
            
            var newItem = new RouteItemModel
            {
                ItemNumber = State.ItemNo,
                Quantity = Convert.ToInt16(State.Quantity),
                Description = State.ItemDescription
            };

            // IsNewItemValid may raise a warning message; when it fails, State keeps the loaded
            // item so the user can adjust or override.
            if (!IsNewItemValid(overrideShortage, newItem, overrideServiceDue))
                return false;

            AddedItemsList.Add(newItem);
            // Resets the item fields so the next scan starts empty, while the parent selection is
            // kept.
            ClearAddedItem();
            return true;
        }

        private void ClearAddedItem()
        {
            // These values survive the reset: type spinner, contract number, selected parent and
            // accessory flag. Everything else, including form state, item number and quantity,
            // returns to its default.
            var typeSpinner = State.TypeSpinnerIndex;
            var contNo = State.ContNo;
            var parentItemNo = State.ParentItemNo;
            var parentContItemRecId = State.ParentContItemRecId;
            var addingAsAccessoryFlag = State.AddingAsAccessory;
            State = new AddItemState { TypeSpinnerIndex = typeSpinner, ContNo = contNo, ParentItemNo = parentItemNo, ParentContItemRecId = parentContItemRecId, AddingAsAccessory = addingAsAccessoryFlag };
            RaiseFormStateChanged();
        }

        public void ClearParentItem()
        {
            var typeSpinner = State.TypeSpinnerIndex;
            var contNo = State.ContNo;

            // Unlike ClearAddedItem, this also drops the parent item number, parent record id and
            // accessory flag, keeping only the type spinner and contract number.
            State = new AddItemState { TypeSpinnerIndex = typeSpinner, ContNo = contNo };
            RaiseFormStateChanged();
        }

        public string GetParentItemNo(int parentItemId)
        {
            // GetAvailableParentItems must run first: before that the list is null and this throws
            // NullReferenceException, and an id outside its range throws
            // ArgumentOutOfRangeException.
            return parentItemNumbers[parentItemId];
        }
        
        public bool AutoAddItem(string itemNo)
        {
            bool autoAdded = false;
            
            // Searches with the configured search overridden and, only if the item was loaded into
            // State, adds it with stock checking still on (overrideShortage false). A unique item
            // that is already added fails in the search step.
            if (SearchForItem(itemNo, false, true))
            {
                autoAdded = AddItemToList(false);
            }
			
            return autoAdded;
        }
        
        public void CancelAddedItem(RouteItemModel item)
        {
            AddedItemsList.Remove(item);
            // Remove drops the given instance by equality. When the item has an assigned record id,
            // RemoveAll then drops every entry that shares its RouteItemRecId, so duplicates added
            // under one record id all go together.
            if (item.RouteItemRecId != null)
                AddedItemsList.RemoveAll(a => a.RouteItemRecId == item.RouteItemRecId);

            RaiseFormStateChanged();
        }

        public Dictionary<int, string> GetAvailableParentItems()
        {
            // Keys run from 0 with no gaps, in the same order as parentItemNumbers, so a selected
            // key can be turned back into an item number with GetParentItemNo.
            var dropDownItems = new Dictionary<int, string>();

            // Top-level contract lines only, meaning an empty parent item field and a parent or
            // parent-as-accessory type, in the same three statuses accepted by GetParentContItem.
            var availableOnContract =
                session.DBData.GetTable<ContractItem>()
                    .Where(x =>
                        x.ContNo == State.ContNo &&
                         x.InspPARITEM == string.Empty && (x.Type == ContractItem.TypeEnum.Parent || x.Type == ContractItem.TypeEnum.ParentAsAccessory) &&
                         (x.Status == ContractItem.StatusEnum.NotOnOrder ||
                        x.Status == ContractItem.StatusEnum.OrderAllReceived ||
                        x.Status == ContractItem.StatusEnum.AllOutOnContract))
                    .ToList();

            // Items already added to this contract in the app database that have no parent
            // themselves, with either an empty or a null parent record id.
            var addedItems = session.DBApp.GetTable<AddedItem>()
                .Where(x =>
                    x.Contno == State.ContNo &&
                    (x.ParentRecId == string.Empty ||
                    x.ParentRecId == null))
                .ToList();

            // Rebuilt on every call, so ids from an earlier call are no longer valid once this
            // runs again.
            parentItemNumbers = new List<string>();

            var i = 0;

            // Contract lines come first, then added items. For example, two contract lines and one
            // added item give keys 0 and 1 for the contract lines and key 2 for the added item.
            foreach (var item in availableOnContract)
            {
                dropDownItems.Add(i, string.Format("{0} - {1}", item.ItemNo, item.Description));
                parentItemNumbers.Add(item.ItemNo);
                i++;
            }

            foreach (var item in addedItems)
            {
                dropDownItems.Add(i, string.Format("{0} - {1}", item.ItemNo, item.Description));
                parentItemNumbers.Add(item.ItemNo);
                i++;
            }

            return dropDownItems;
        }

        protected virtual bool SearchForItem(string itemNo, bool overrideSearchConfig = false)
        {
            // The lookup here always uses rental allocation; the stock check later searches again
            // with GetAddItemSearchType.
            var searchType = StockItemEnums.SearchType.RentalAllocation;

            var item = GetStockItem(itemNo, searchType, overrideSearchConfig);

            return ProcessStockItemSearchResult(itemNo, item);
        }

        protected StockItemEnums.SearchType GetAddItemSearchType()
        {
            // The collection flag takes priority over the spinner. Otherwise index 0 gives route
            // sales, 2 gives route collection, and any other index, 1 included, falls through to
            // route rental.
            if (State.Collection)
            {
                return StockItemEnums.SearchType.RouteRentalAllocation;
            }
            else if (State.TypeSpinnerIndex == 0)
            {
                return StockItemEnums.SearchType.RouteSalesAllocation;
            }
            else if (State.TypeSpinnerIndex == 2)
            {
                return StockItemEnums.SearchType.RouteCollectionAllocation;
            }

            {
                return StockItemEnums.SearchType.RouteRentalAllocation;
            }
        }

        protected bool ProcessStockItemSearchResult(string itemNo, StockItem item)
        {
            // Checks run in order: not found, unallocatable, then unique duplicates. Each failure
            // plays the negative beep and returns false before State is touched.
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

            if (item.Unique)
            {
                if (!IsUniqueItemValid(item))
                {
                    RaisePlaySound(SoundType.BeepNegative);
                    return false;
                }
            }

            // The item is copied into State only after it has passed every check, so a rejected
            // scan leaves the previous item loaded.
            UpdateStateProperties(item);

            // UniqueItemFound is skipped only when all four hold: a corporate session, mandatory
            // meter reading on allocation enabled, a metered item, and not a sale. For example, a
            // metered unique rental item in a corporate session with that option on returns true
            // and refreshes the form, but plays no beep and raises no UniqueItemFound, so the
            // meter reading can be taken first.
            if (item.Unique && !item.IsContainer)
            {
                // Don't assume it's added just yet if it's MMR
                if (!session.IsCorporate ||
                    session.MobileSystemOptions.MandatoryMeterReadingAllocation == false ||
                    !item.Metered ||
                    sale)
                {
                    UniqueItemFound?.Invoke(this, EventArgs.Empty);
                    RaisePlaySound(SoundType.BeepPositive);
                }
            }

            RaiseFormStateChanged();
            return true;
        }

        protected void RaisePlaySound(SoundType soundType)
        {
            PlaySound?.Invoke(this, new PlaySoundEventArgs(soundType));
        }

        protected void RaisePlaySound(AllocationsItemSearcherBase.SearchResult searchResult)
        {
            SoundType? type = null;
            // A result carrying the ItemFound flag plays the positive beep once below; a result
            // without it, and not equal to ItemFound, goes through the negative beep overload
            // straight away.
            if (searchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.ItemFound))
            {
                type = SoundType.BeepPositive;
            }
            else if (searchResult != AllocationsItemSearcherBase.SearchResult.ItemFound)
            {
                RaisePlaySound(SoundType.BeepNegative);
            }

            if (type.HasValue)
            {
                PlaySound?.Invoke(this, new PlaySoundEventArgs(type.Value));
            }
        }

        /// <summary>
        /// Called when an item is found that is unallocatable.
        /// Event args contains the unallocatable item for display.
        /// </summary>
        /// <param name="eventArgs"></param>
        private void RaiseItemIsUnallocatable(ItemSearchEventArgs eventArgs)
        {
            ItemUnAllocatable?.Invoke(this, eventArgs);
        }

        private bool IsUniqueItemValid(StockItem item)
        {
            // Compares by item number against items already collected in this session, before any
            // database query.
            if (AddedItemsList.Any(a => a.ItemNumber == item.ItemNo))
            {
                RaiseShowMessage(Message.UniqueItemAlreadyAdded);
                return false;
            }

            // Looks for the item number on the contract lines and on the app's added items for the
            // same contract; a match in either rejects the scan. The StatusCode condition is on
            // the stock item, not on the table rows.
            var alreadyOnContract = session.DBData.GetTable<ContractItem>().Any(x => x.ContNo == State.ContNo && x.ItemNo == item.ItemNo && item.StatusCode != 0);
            var addedToOrder = session.DBApp.GetTable<AddedItem>().Any(x => x.Contno == State.ContNo && x.ItemNo == item.ItemNo && item.StatusCode != 0);

            if (alreadyOnContract || addedToOrder)
            {
                RaiseShowMessage(Message.UniqueItemAlreadyOnContract);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Subclasses change depending on the type of allocation they are
        /// Update the state object with any properties that were edited
        /// in the item search. 
        /// </summary>
        /// <param name="item"></param>
        protected virtual void UpdateStateProperties(StockItem item)
        {
            State.State = AddItemState.FormState.ItemLoaded;
            State.ItemNo = item.ItemNo;
            State.ItemUnique = item.Unique;
            State.ItemDescription = item.Description;
            State.ItemDepot = item.Depot;
            // A fresh load always starts at quantity 1; the screen can change it before
            // AddItemToList.
            State.Quantity = 1;
        }

        protected virtual bool IsNewItemValid(bool overrideShortage, RouteItemModel item, bool overrideServiceDue = false)
        {
            // Default is to consider this valid
            // Subsequent checking methods will invalidate
            var valid = true;

            bool containerAlreadyPresent = false;

            // Overriding the shortage, or running as a container, accepts the item without any
            // stock or quantity check.
            if (!overrideShortage && !isContainer)
            {
                valid = CheckStock(ref containerAlreadyPresent, item);
            }

            return valid;
        }

        /// <summary>
        /// CheckStock valid only if quantityNeeded <= level we have
        /// </summary>
        private bool CheckStock(ref bool containerAlreadyPresent, RouteItemModel item)
        {
            var valid = true;

            var checker = new AllocationStockChecker(session, availabilityHelper);

            var availability = StockItemEnums.ItemAvailability.Available;

            // Fetches the item again using the search type that matches the current spinner or
            // collection flag, because the loaded State does not hold stock level or the NonStock
            // flag.
            var stockItem = GetStockItem(State.ItemNo, GetAddItemSearchType(), false);

            if (stockItem != null && stockItem.NonStock)
            {
                // If accessory is a NonStock item don't check stock levels
                return true;
            }

            // With no matching stock item, availability stays Available here. For example, a stock
            // level of 2 against a quantity of 3 marks it NotAvailable.
            if (stockItem != null && stockItem.StockLevel < item.Quantity)
            {
                availability = StockItemEnums.ItemAvailability.NotAvailable;
            }

            // Global check - don't let users enter >max - DR Interface limit
            if (item.Quantity > MaxQuantity)
            {
                RaiseShowMessage(Message.QuantityExceedsMaximum);
                valid = false;
            }

            // In sale mode this result replaces the simple stock-level comparison above. The order
            // check counts the unsaved prep list and added items for the same state key.
            if (sale)
            {
                var checkSaleState = session.DBApp.LoadSingle<SaleAllocationState>();
                var order = orderHelper.GetOrder(checkSaleState.OrderNo, true);

                var pendingList = GetPendingItems(checkSaleState.Key);

                availability = checker.CheckStockOrder(State.ItemNo, State.Quantity, State.ItemUnique, order, string.Empty, pendingList);
            }

            // NotAvailable and NonStockNotInRange both show InsufficientStock. A quantity failure
            // from above can also show a second message here.
            if (availability == StockItemEnums.ItemAvailability.NotAvailable || availability == StockItemEnums.ItemAvailability.NonStockNotInRange)
            {
                RaiseShowMessage(Message.InsufficientStock);
                valid = false;
            }
            else if (availability == StockItemEnums.ItemAvailability.DuplicateUnique)
            {
                if (isContainer)
                {
                    valid = true;
                    containerAlreadyPresent = true;
                }
                else
                {
                    RaiseShowMessage(Message.ItemAlreadyOnContract);
                    valid = false;
                }
            }

            // False when the quantity was too large, stock was insufficient, or a unique item is
            // already on the contract outside container mode.
            return valid;
        }

        /// <summary>
        /// Gets the the Pending list of items from sqlite.
        /// This is to make availability check while allocating, in order to search 
        /// what are the items and count within the prep list added by user, before saving them to database
        /// </summary>
        /// <param name="key">ContractPrepListItem.Statekey</param>
        /// <returns></returns>
        private List<AllocationStockChecker.PendingItem> GetPendingItems(string key)
        {
            List<AllocationStockChecker.PendingItem> pendingList = new List<AllocationStockChecker.PendingItem>();

            // Flattens each prep list entry for this state key into one pending item per
            // transaction input. For example, one entry with inputs of quantity 2 and 3 gives two
            // pending items.
            pendingList.AddRange(session.DBApp.GetTable<ContractPrepListItem>()
                .Where(g => g.StateKey == key)
                .SelectMany(
                    g => g.TransactionInputs,
                    (g, a) => new AllocationStockChecker.PendingItem(a.ItemNo, a.Quantity)
                    )
                );

            // Added items with the same state key are appended, so an item number can appear
            // several times and the checker receives every occurrence.
            pendingList.AddRange(session.DBApp.GetTable<AddedItem>()
                .Where(i => i.StateKey == key)
                .Select(i => new AllocationStockChecker.PendingItem(i.ItemNo, i.Quantity)));

            return pendingList;
        }

        /// <summary>
        /// This class is used to get back to the Add Item Controller once the user has ACKed the 
        /// warning that the item is close to overrun
        /// </summary>
        private class ServiceDueWarningAddItemPostBack : IControllerPostBack
        {
            /// <summary>
            /// The controller this post-back resumes; it is held so the add can be retried after
            /// the warning.
            /// </summary>
            private readonly SequenceGroupAddItemController controller;

            public ServiceDueWarningAddItemPostBack(SequenceGroupAddItemController controller)
            {
                this.controller = controller;
            }

            public void DoPostBack()
            {
                // Retries the add with both the shortage and service-due overrides set.
                // IsNewItemValid then skips CheckStock entirely, while the maximum quantity check
                // in AddItemToList still applies.
                controller.AddItemToList(true, true);
            }
        }
    }
}
