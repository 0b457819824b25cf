/*
 * Runs the sales allocation screen for one order, or the packing screen for it when packingMode is
 * set. It loads an order, turns the order's lines into allocation groups, records scanned or
 * searched stock items as pending inputs against those groups, and on commit sends them as
 * transactions and updates the local order lines. All working data lives in State, a
 * SaleAllocationState or a SalePackingState in packing mode. Initialize restores it from the app
 * database, SaveState writes it back, SearchForOrder and LoadAllocationItems fill it, Allocate and
 * AutoAllocate add inputs, and CommitAllocations consumes the inputs and then calls Reset. The
 * screen is driven only through events, and the recall and service-due events carry postback
 * callbacks that re-enter SearchForItem or Allocate once the user decides.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocation.Packages;
using elsaRa.Mobile.AppBusinessServices.Allocation.Sales;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Stock;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.SupplierRecalls;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Constants;
using elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Sales
{
    public class SaleAllocationController: IOrderSearch, IAllocationItemsController, IChattyItemSearch, IItemSearch, 
#pragma warning disable CS0618 // Type or member is obsolete
	IItemsList, IHasDetailItems, IAllocationGroupController, 
#pragma warning restore CS0618 // Type or member is obsolete
	ISupplierRecall, IGroupController, IValidateAllocation, 
#pragma warning disable CS0618 // Type or member is obsolete
	IExecuteAllocations, IHasAvailableItems, 
#pragma warning restore CS0618 // Type or member is obsolete
	IOverride, IAddedItemsListController, IExecuteAllAllocations, IAllocationAddNewItemsController, IAllocationTaskFragmentController
    {
        /// <summary>
        /// Raised by SearchForItem when a corporate item has supplier recalls on an order that is
        /// not a quote. The args carry a postback whose continue action repeats the search with
        /// recalls ignored.
        /// </summary>
        public event EventHandler<SupplierRecallsFoundEventArgs> SupplierRecallsFound;
        /// <summary>
        /// Raised when a service due warning is raised during the allocate method
        /// </summary>
        public event EventHandler<AllocationItemServiceDueWarningEventArgs> ServiceDueWarning;
        /// <summary>
        /// Raised when a country level service due warning is created - usually following a search for an item number.
        /// </summary>
        public event EventHandler<AllocationItemServiceDueWarningEventArgs> CountryLevelServiceDueWarning;
        /// <summary>
        /// Raised when a user must make a decision to book the item in to service in order to allocate.
        /// This is for items with a country-wide service due not caused by the parent items only.
        /// </summary>
        public event EventHandler<AllocationItemServiceDueWarningEventArgs> BookCountryLevelIntoService;
        

        /// <summary>
        /// Shared app services. DBApp holds the screen state tables and DBData holds order lines.
        /// The session also supplies options, the depot, the user licence and transaction
        /// submission.
        /// </summary>
        private readonly IAppServices session;
        private readonly IOrderHelper orderHelper;
        private readonly IStockItemAvailabilityHelper availabilityHelper;
        private readonly ISalesAllocationTextManager salesAllocationTextManager;
        private readonly IAllocationHelper allocationHelper;
        private readonly IServiceDueHelper serviceDueHelper;
        /// <summary>
        /// Product-specific item lookup, chosen once in the constructor from the session.
        /// </summary>
        private ItemHelper itemHelper;
        private List<AddedItem> newItems = new List<AddedItem>();

        /// <summary>
        /// Every dependency except packingMode must be non-null or the constructor throws.
        /// packingMode is fixed for the life of the instance and decides which state type
        /// Initialize, SaveState and Reset use.
        /// </summary>
        public SaleAllocationController(IAppServices session, bool packingMode, IOrderHelper orderHelper, 
            IStockItemAvailabilityHelper availabilityHelper, ISalesAllocationTextManager salesAllocationTextManager,
            IAllocationHelper allocationHelper, IServiceDueHelper serviceDueHelper)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.orderHelper = orderHelper ?? throw new ArgumentNullException(nameof(orderHelper));
            this.availabilityHelper = availabilityHelper ?? throw new ArgumentNullException(nameof(availabilityHelper));
            this.salesAllocationTextManager = salesAllocationTextManager ?? throw new ArgumentNullException(nameof(salesAllocationTextManager));
            this.allocationHelper = allocationHelper ?? throw new ArgumentNullException(nameof(allocationHelper));
            this.serviceDueHelper = serviceDueHelper ?? throw new ArgumentNullException(nameof(serviceDueHelper));
            PackingMode = packingMode;
            itemHelper = ItemHelper.GetProductSpecificInstance(session);
        }
        
        public event EventHandler FormStateChanged;
        public event EventHandler<ItemSearchEventArgs> ItemSearchCompleted;
        public event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchOrder;
        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;
        public event EventHandler<ItemUpdatedEventArgs> ItemUpdated;
        public event EventHandler<OverrideEventArgs> OverrideRequested;
        public event EventHandler<ShowMessageEventArgs> ShowMessage;
        public event EventHandler<ItemSearchEventArgs> ItemUnAllocatable;
        public event EventHandler<OpenNonUniqueQuantitiesEventArgs> OpenNonUniqueQuantities;
        public event EventHandler<OpenMeteredItemScreenEventArgs> OpenMeteredItemScreen;
        public event EventHandler ContainerChanged;
        public event EventHandler<PlaySoundEventArgs> PlaySound;
        public event EventHandler Updated;
        public event EventHandler<ItemSearchEventArgs> NonUniqueItemCannotIdentifyComposedItem;
        public event EventHandler<ItemSearchEventArgs> ItemCannotAllocateToGroup;
        public event EventHandler<ItemSearchEventArgs> ItemIsDisassembled;
        public event EventHandler<ItemSearchEventArgs> ItemUnAllocatableHighValueItem;

        /// <summary>
        /// Most members dereference State without checks, so Initialize or Reset must run before
        /// them.
        /// </summary>
        public SaleAllocationState State { get; set; }

        /// <summary>
        /// User just opened an order in product/stock group search mode
        /// </summary>
        public bool ProdGrpSearch { get; set; }
        public bool PackingMode { get; private set; }
        public ContractPrepListItem Group { get; set; }
        public List<String> AvailableItems { get; set; }

        /// <summary>
        /// The group that was last allocated into, recorded only when it is top-level or has
        /// children. AutoAllocate uses it to prefer that group's child groups.
        /// </summary>
        private ContractPrepListItem selectedGroup;

        /// <summary>
        /// Explicit interface member that forwards to GetPackingModeFlag.
        /// </summary>
        bool IAllocationItemsController.GetPackingModeFlag => GetPackingModeFlag();

#pragma warning disable CS0618 // Type or member is obsolete
        public bool GetLiveAllocationsMode => session.MobileSystemOptions.LiveAllocations;
#pragma warning restore CS0618 // Type or member is obsolete
        /// <summary>
        /// True only while the form is in Allocate mode, which a successful SearchForOrder sets and
        /// Initialize can restore.
        /// </summary>
        public bool ContractLoaded => State.State == SaleAllocationState.FormState.Allocate;

        /// <summary>
        /// The live group list that inputs are added to. SummaryItems is a merged copy grouped by
        /// item number and rebuilt by RefreshSummaryItems.
        /// </summary>
        public List<ContractPrepListItem> DetailItems => State.AllocationGroups;
        public List<ContractPrepListItem> SummaryItems => State.SummaryItems;
        public List<AddedItem> AddedItems => State.AddedItems;
        public Order Order => State.Order;
        public bool OrderLoaded => State.Order != null;

        [Obsolete("This feature has been removed from the mobile app")]
        public bool AllocateByProjectGroup => false;

        public void Initialize()
        {
            // The state type loaded here must match the one SaveState casts to, so both branch on
            // the same PackingMode flag.
            if (!PackingMode)
            {
                State = session.DBApp.LoadSingle<SaleAllocationState>();
            }
            else
            {
                State = session.DBApp.LoadSingle<SalePackingState>();
            }

            // When a saved state names an order, the order is fetched again here rather than read
            // from the state tables.
            if (State.OrderNo != null)
            {
                State.Order = orderHelper.GetOrder(State.OrderNo, true);
            }

            // Groups, their inputs and added items sit in separate tables linked by StateKey and
            // GroupKey. SaveState stamps these keys so this reload can reattach each input to its
            // group.
            State.AllocationGroups = session.DBApp.GetTable<ContractPrepListItem>().Where(x => x.StateKey == State.Key).ToList();
            foreach (var group in State.AllocationGroups)
            {
                group.TransactionInputs = session.DBApp.GetTable<ContractPrepTranInput>().Where(x => x.GroupKey == group.Key).ToList();
            }
            State.AddedItems = session.DBApp.GetTable<AddedItem>().Where(x => x.StateKey == State.Key).ToList();

            // Summary rows are rebuilt from the restored groups before the UI is told the state
            // changed.
            RefreshSummaryItems();
            RaiseStateChanged();
        }

        public Dictionary<Int32, String> GetAvailableItems(String itemNo)
        {
            return allocationHelper.GetAvailableItems(itemNo, this);
        }

        /// <summary>
        /// Stamps every group with the state key and every input with its group key, then flushes
        /// the state, the groups and a flattened list of all inputs. Added items are not written
        /// here; AddNewItems saves each one itself.
        /// </summary>
        public void SaveState()
        {
            var inputs = new List<ContractPrepTranInput>();
            foreach (var group in State.AllocationGroups)
            {
                group.StateKey = State.Key;
                foreach (var input in group.TransactionInputs)
                {
                    input.GroupKey = group.Key;
                    inputs.Add(input);
                }
            }

            // In packing mode State was created as a SalePackingState, so this cast matches what
            // Initialize and Reset assign.
            if (!PackingMode)
            {
                session.DBApp.FlushSingle(State);
            }
            else
            {
                session.DBApp.FlushSingle((SalePackingState)State);
            }
            session.DBApp.Flush(State.AllocationGroups);
            session.DBApp.Flush(inputs);
        }

        /// <summary>
        /// Returns true only when the order exists and passes CheckOrderValid. An unknown order
        /// number opens the advanced order search and leaves State and the form unchanged.
        /// </summary>
        public bool SearchForOrder(string orderNo)
        {
            var allocationsMade = false;
            var order = orderHelper.GetOrder(orderNo);
            if (order != null)
            {
                // CheckOrderValid shows its own warning, so this method does not add a message for
                // a rejected order.
                var orderValid = CheckOrderValid(order);
                if (order == null || !orderValid)
                {
                    allocationsMade = false;
                    // A rejected order sends the form back to Search mode and clears the order
                    // number to an empty string, not null.
                    State.State = SaleAllocationState.FormState.Search;
                    State.OrderNo = String.Empty;
                    State.Order = null;
                }
                else
                {
                    allocationsMade = true;
                    State.State = SaleAllocationState.FormState.Allocate;
                    State.OrderNo = order.OrderNo;
                    State.Order = order;
                    // LoadAllocationItems replaces AllocationGroups, so pending inputs from any
                    // earlier order are dropped at this point.
                    LoadAllocationItems();
                }

                RaiseStateChanged();
            }
            else
            {
                // No FormStateChanged event is raised on this path; only the advanced search
                // request goes out.
                RaiseShowAdvancedSearch(orderNo);
            }

            return allocationsMade;
        }

        /// <summary>
        /// Swaps in an empty state of the type that matches PackingMode and notifies the screen.
        /// Nothing is flushed to the database here.
        /// </summary>
        public void Reset()
        {
            if (!PackingMode)
            {
                State = new SaleAllocationState();
            }
            else
            {
                State = new SalePackingState();
            }

            RaiseStateChanged();
        }

        /// <summary>
        /// Raises both the form-state and general update events, in that order, for every state
        /// change.
        /// </summary>
        public void RaiseStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
            Updated?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// Remove all transaction inputs for a group
        /// </summary>
        /// <param name="group"></param>
        public void CancelAllocations(ContractPrepListItem group)
        {
            // Replaces the list instead of clearing it, so other holders of the old list, such as
            // a summary row built from it, are not changed.
            group.TransactionInputs = new List<ContractPrepTranInput>();

            RaiseItemUpdated(group);
        }

        /// <summary>
        /// Removes the input by reference from this group's list only.
        /// </summary>
        public void CancelAllocation(ContractPrepListItem group, ContractPrepTranInput item)
        {
            group.TransactionInputs.Remove(item);

            RaiseItemUpdated(group);
        }

        public void CancelAddedItem(AddedItem item)
        {
            State.AddedItems.Remove(item);

            RaiseStateChanged();
        }

        /// <summary>
        /// Convenience overload that always checks supplier recalls.
        /// </summary>
        public bool SearchForItem(string itemNo, bool overrideSearchConfig = false)
        {
            return SearchForItem(itemNo, false, overrideSearchConfig);
        }

        public bool SearchForItem(String barcode, bool ignoreSupplierRecalls, bool overrideSearchConfig = false)
        {
            // Looks the barcode up in the session depot and passes overrideSearchConfig through. A
            // null result means nothing matched.
            var item = itemHelper.GetItem(barcode, session.Depot, StockItemEnums.SearchActive.Active, StockItemEnums.SearchUnique.Both,
                String.Empty, StockItemEnums.SearchType.All, String.Empty, StockItemIdentifierEnum.Both, String.Empty, false, overrideSearchConfig, true, false);

            var searchCompleted = false;
            if (item != null)
            {
                //Search has succeeded. Check to see if we should run it through the composition check now
                var possibleComposedItem = HandleComposedItems(item.ItemNo);
                // A composed item found for the item's number takes the place of the scanned item.
                if (possibleComposedItem != null)
                {
                    //Switch the item for the composition helper's item
                    item = possibleComposedItem;
                }

                // Recalls are checked only for corporate items and only unless the caller opts
                // out. The recall postback calls back with ignoreSupplierRecalls true, so the same
                // recall cannot trigger again in a loop.
                if (!ignoreSupplierRecalls && item is StockItemCorporate corporateItem)
                {
                    var recalls = corporateItem.SupplierRecalls;
                    if (ActionSupplierRecalls(recalls, corporateItem))
                    {
                        // Returns false without raising ItemSearchCompleted; the rest of the flow
                        // waits on the user's recall decision.
                        return false;
                    }
                }

                // SearchForItem never allocates. The found item reaches the screen through this
                // event, and allocation happens elsewhere, for example in AutoAllocate or
                // Allocate.
                ItemSearchCompleted?.Invoke(this, new ItemSearchEventArgs(item));
                searchCompleted = true;
            }
            else
            {
                // An item that is not found opens the advanced item search with the scanned text.
                RaiseShowAdvancedSeachItem(barcode);
            }

            return searchCompleted;
        }

        /// <summary>
        /// Detect if this item label represents a composed item. If so, return back the first composed item.
        /// </summary>
        /// <param name="searchText"></param>
        /// <returns></returns>
        private StockItem HandleComposedItems(string searchText)
        {
            //Look for barcode composition data
            var itemNumbers = StockCompositionHelper.GetListOfComposedItemNumbers(searchText, session);

            if (!itemNumbers.Any())
            {
                return null;
            }

            // Only the first composed item number is looked up; any others are ignored here.
            return itemHelper.GetItem(itemNumbers[0], session.Depot);
        }

        /// <summary>
        /// Each pending input in every group becomes one AllocateSales transaction plus a local
        /// update, and each added item is then committed through orderHelper. Reset runs last
        /// because it replaces State, which holds the lists being iterated.
        /// </summary>
        public void CommitAllocations()
        {
            var groups = DetailItems;
            foreach (var group in groups)
            {
                var inputs = group.TransactionInputs;
                foreach (var input in inputs)
                {
                    CommitAllocation(group, input);
                }
            }

            foreach (var item in State.AddedItems)
            {
                orderHelper.CommitAddItem(State.Order, item);
            }

            Reset();
        }

        /// <summary>
        /// Returns true only when an input was added to the group. A stock shortage raises
        /// OverrideRequested with what a retry needs. Insufficient stock or an item already on the
        /// order shows a warning. A due service hands the decision to the service-due events.
        /// </summary>
        public bool Allocate(ContractPrepListItem group, StockItem item, Double quantity, bool overrideShortage, bool overrideServiceDue = false, string servicesOverridden = "")
        {
            var validationPassed = false;
            var validationMessage = string.Empty;
            // Local helper that reads validationMessage when it is called, so each branch sets the
            // message before calling it.
            void ShowErrorMessage()
            {
                var shortDesc = item.Description + " - " + item.ItemNo;
                RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, shortDesc, validationMessage);
            }
            var availability = StockItemEnums.ItemAvailability.Available;
            // The stock check is skipped when a shortage is overridden or in packing mode, so
            // availability stays Available.
            if (!overrideShortage & !PackingMode)
            {
                var checker = new AllocationStockChecker(session, availabilityHelper);
                var pendingItems = new List<AllocationStockChecker.PendingItem>();
                // Every uncommitted input in all groups, plus every added item, is passed as
                // pending so the checker can count stock already taken in this session. For
                // example, if 2 units of an item are pending in another group and 2 more are
                // requested, both amounts reach the checker.
                pendingItems.AddRange(State.AllocationGroups.SelectMany(g => g.TransactionInputs, (g, a) => new AllocationStockChecker.PendingItem(a.ItemNo, a.Quantity)));
                pendingItems.AddRange(State.AddedItems.Select(i => new AllocationStockChecker.PendingItem(i.ItemNo, i.Quantity)));
                availability = checker.CheckStockOrder(item.ItemNo, quantity, item.Unique, State.Order, group.InspRecId, pendingItems);
            }

            if (availability == StockItemEnums.ItemAvailability.NotAvailable)
            {
                validationMessage = salesAllocationTextManager.GetInsufficientStock(); //"There is insufficient stock to allocate this item";
                ShowErrorMessage();
            }
            else if (availability == StockItemEnums.ItemAvailability.AlreadyOnContract)
            {
                validationMessage = salesAllocationTextManager.GetItemAlreadyOnContract(); //"This item is already Allocated to this Order";
                ShowErrorMessage();
            }
            else if (availability == StockItemEnums.ItemAvailability.Shortage)
            {
                // No input is recorded on a shortage. The event args carry the group, the item and
                // the quantity.
                OverrideRequested?.Invoke(this, new OverrideEventArgs()
                {
                    Group = group,
                    Item = item,
                    Quantity = quantity
                });
            }
            else if (overrideServiceDue || !AreAnyServicesDue(group, item, quantity))
            {
                // Adds the input with the shortage override flag and the services-overridden note.
                // The empty string, false and 0 are fixed arguments of AddAllocation.
                group.AddAllocation(item.ItemNo, item.Description, item.Depot, quantity, overrideShortage, "", false, 0, servicesOverridden);
                // The group is remembered for later AutoAllocate calls before the summary is
                // rebuilt and the group's update event is raised.
                SetSelectedGroup(group);
                RefreshSummaryItems();
                RaiseItemUpdated(group);
                validationPassed = true;
            }

            return validationPassed;
        }

        /// <summary>
        /// Returns an empty string when valid, otherwise the message to show. For example, with
        /// QuantityRemaining 2, "3" returns the too-many message and "abc" returns the numeric
        /// message.
        /// </summary>
        public string ValidateAllocation(ContractPrepListItem group, String quantityString)
        {
            if (!double.TryParse(quantityString, out var quantity))
            {
                return salesAllocationTextManager.GetQuantityMustBeNumeric();//"Quantity must be numeric";
            }

            quantity = quantityString.ConvertToDouble();

            if (quantity > group.QuantityRemaining)
            {
                return salesAllocationTextManager.GetQuantityIsMoreThanOutstanding(); //"The quantity is more than the outstanding quantity";
            }

            return String.Empty;
        }

        /// <summary>
        /// Allocates exactly one unit of a scanned item to the first group that still has room. It
        /// beeps and raises events instead of returning a result.
        /// </summary>
        public void AutoAllocate(StockItem item)
        {
            var errorMessage = String.Empty;
            var quantity = 1.0;
            ContractPrepListItem group = null;
            
            // Sold or unallocatable items stop here with a negative beep and are never allocated.
            if (item.Sold || item.IsItemUnAllocatable())
            {
                //item has been flagged as unallocatable, trigger event
                ItemUnAllocatable?.Invoke(this, new ItemSearchEventArgs(item));

                RaisePlaySound(SoundType.BeepNegative);

                return;
            }

            List<ContractPrepListItem> groups;
            // Outside packing mode, groups match on the item's group code; in packing mode they
            // match on the exact item number. A group qualifies only if one more unit fits: total
            // 5 with 4 processed gives 0 and qualifies, while 5 processed gives -1 and is
            // excluded.
            if (!PackingMode)
            {
                groups = DetailItems.Where(x =>
                                x.ItemNo == item.GrpCode &&
                                x.TotalQuantityToProcess - (x.QuantityProcessed + quantity) >= 0).ToList();
            }
            else
            {
                groups = DetailItems.Where(x =>
                                x.ItemNo == item.ItemNo &&
                                x.TotalQuantityToProcess - (x.QuantityProcessed + quantity) >= 0).ToList();
            }
            
            // A child of the last selected group is preferred, so repeated scans keep filling
            // accessories under the same parent. Otherwise the first qualifying group in list
            // order is used.
            if(selectedGroup != null)
            {
                group = groups.FirstOrDefault(x => x.Parent == selectedGroup.InspRecId);
            }

            if (group == null)
            {
                group = groups.FirstOrDefault();
            }

            if (group == null)
            {
                // The no-group message is formatted with the item's group code, even in packing
                // mode where matching used the item number.
                errorMessage = String.Format(salesAllocationTextManager.GetNoItemsForGroup(), item.GrpCode);
                var shortDesc = item.Description + " - " + item.ItemNo;
                RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, shortDesc, errorMessage);
                RaisePlaySound(SoundType.BeepNegative);
            }
            else
            {
                // The result is not checked, because Allocate reports every failure through its
                // own events.
                Allocate(group, item, quantity, false);
            }
        }

        public void RaiseShowFilter()
        {
        }

        public void SetFilter()
        {
        }

        /// <summary>
        /// Only top-level groups, or groups that are parents of other groups, become the selection.
        /// Allocating into a leaf accessory keeps the earlier parent selected.
        /// </summary>
        public void SetSelectedGroup(ContractPrepListItem group)
        {
            if (String.IsNullOrEmpty(group.Parent) || DetailItems.Any(x => x.Parent == group.InspRecId))
            {
                this.selectedGroup = group;
            }
        }

        /// <summary>
        /// Outside packing mode the title is always the sales allocation text. In packing mode the
        /// Loading product type gets its own title and all other types get the packing title.
        /// </summary>
        public string GetTitle()
        {
            if (!PackingMode)
            {
                return salesAllocationTextManager.GetSalesAllocation(); //"Sales Allocations";
            }

            if (session.AppSettings.ProductType == ElsaRaProductVersionEnum.Loading)
            {
                return salesAllocationTextManager.GetSalesLoading();
            }

            return salesAllocationTextManager.GetSalesPacking(); //"Sales Packing";
        }

        public string GetContainerText()
        {
            return null;
        }

        public bool GetPackingModeFlag()
        {
            return PackingMode;
        }

        /// <summary>
        /// Rebuilds AllocationGroups from the order's lines, which drops any pending inputs. Each
        /// line becomes one group that keeps its parent link, remaining quantity and list type.
        /// Summary rows and item relations are rebuilt at the end.
        /// </summary>
        public void LoadAllocationItems()
        {
            State.AllocationGroups = new List<ContractPrepListItem>();

            var order = State.Order;

            //Order the items so that non accessories show first (accessories have a parent meaning they show directly under their parent & before the non accessories)
            var items = order.Items.OrderBy(x => !String.IsNullOrEmpty(x.InspParItem));
            foreach (var item in items)
            {
                //Don't show the item if it's already fully allocated
                //But if the item is a group, check to see if any of its descendants are fully allocated. If yes, show the group. Actual allocatability will be checked later
                if (!item.ShowForAllocation(PackingMode) && !item.GetAllDescendants(order).Where(x => x.ShowForAllocation(PackingMode)).Any())
                {
                    continue;
                }
                
                var allocationGroup = new ContractPrepListItem();
                allocationGroup.ItemNo = item.ItemNo;
                allocationGroup.Description = item.Description;
                allocationGroup.InspRecId = item.InspRecId;
                // Remaining work is the ordered quantity minus the packed quantity; for example,
                // 10 ordered with 4 packed gives 6.
                allocationGroup.TotalQuantityToProcess = item.Quantity - item.QuantityPacked;
                allocationGroup.Id = item.Id;
                allocationGroup.Parent = item.InspParItem;
                allocationGroup.Memo = item.Memo;
                if (session.AppSettings.ProductType == ElsaRaProductVersionEnum.Hire)
                {
                    allocationGroup.Location = item.Location;
                }

                // Allocatable non-text lines start as GroupItem. They become PickableItem in
                // packing mode, or when active lines may be allocated to directly by option. The
                // PickableItem type later decides how a commit updates local data.
                if (item.ShowForAllocation(PackingMode) && item.Type != OrderItem.ItemType.Text)
                {
                    allocationGroup.ListItemType = ContractPrepListItemType.GroupItem;
                    if (session.MobileSystemOptions.AllocateToActiveSGTemplates && item.Active)
                    {
                        allocationGroup.ListItemType = ContractPrepListItemType.PickableItem;
                    }

                    if (PackingMode)
                    {
                        allocationGroup.ListItemType = ContractPrepListItemType.PickableItem;
                    }
                }
                else
                {
                    //Item isn't allocatable but is still shown as might be allocatable further down
                    allocationGroup.TotalQuantityToProcess = 0;
                }

                if (!allocationGroup.IsAccessory)
                {
                    State.AllocationGroups.Add(allocationGroup);
                }
                else
                {
                    // Each accessory is inserted directly after its parent, so several accessories
                    // of one parent end up in reverse order. For example, parent P with
                    // accessories A then B gives P, B, A.
                    var parentGroup =
                        State.AllocationGroups.Where(x => x.InspRecId == item.InspParItem).FirstOrDefault();
                    if (parentGroup != null)
                    {
                        var groupIndex = State.AllocationGroups.IndexOf(parentGroup);
                        State.AllocationGroups.Insert(groupIndex + 1, allocationGroup);
                    }
                    else
                    {
                        //Insert it at the top in case of bugs leaving parents off the screen
                        State.AllocationGroups.Insert(0, allocationGroup);
                    }
                }

                // Text lines are typed here, after placement, which overrides the zero-quantity
                // path above.
                if (item.Type == OrderItem.ItemType.Text)
                {
                    allocationGroup.ListItemType = ContractPrepListItemType.Text;
                }
            }

            // Relations are set over the complete list before the summary is rebuilt from it.
            SetItemRelations();
            RefreshSummaryItems();
        }

        /// <summary>
        /// The parameter hides the newItems field. An empty list returns without events. Otherwise
        /// each item is saved, added to State, and the whole state is flushed once per item before
        /// one state-changed notification.
        /// </summary>
        public void AddNewItems(List<AddedItem> newItems)
        {
            if (!newItems.Any())
            {
                return;
            }
            foreach (var item in newItems)
            {
                session.DBApp.Save(item);
                State.AddedItems.Add(item);
                SaveState();
            }

            RaiseStateChanged();
        }

        private void SetItemRelations()
        {
            ContractPrepListItem.SetItemRelations(State.AllocationGroups);
        }

        /// <summary>
        /// Merges groups that share an item number into one summary row with the summed quantity
        /// and all their inputs. For example, two groups for item X needing 3 and 2 give one X row
        /// needing 5. Description, type, location and memo come from the first group seen, groups
        /// with the default list type are left out, and rows are sorted by item number.
        /// </summary>
        private void RefreshSummaryItems()
        {
            var dict = new Dictionary<string, ContractPrepListItem>();
            foreach (var group in State.AllocationGroups)
            {
                if (group.ListItemType != default(ContractPrepListItemType))
                {
                    ContractPrepListItem newGroup;
                    if (!dict.ContainsKey(group.ItemNo))
                    {
                        newGroup = new ContractPrepListItem()
                        {
                            ItemNo = group.ItemNo,
                            Description = group.Description,
                            ListItemType = group.ListItemType,
                            TotalQuantityToProcess = group.TotalQuantityToProcess,
                            FirstInGroup = true,
                            LastInGroup = true,
                            Location = group.Location,
                            Memo = group.Memo
                        };

                        dict.Add(newGroup.ItemNo, newGroup);
                    }
                    else
                    {
                        newGroup = dict[group.ItemNo];
                        newGroup.TotalQuantityToProcess += group.TotalQuantityToProcess;
                    }

                    // Inputs from every merged group are appended in list order.
                    newGroup.TransactionInputs.AddRange(group.TransactionInputs);
                }
            }

            State.SummaryItems = dict.Values.OrderBy(x => x.ItemNo).ToList();
        }

        private void RaiseItemUpdated(ContractPrepListItem group)
        {
            ItemUpdated?.Invoke(this, new ItemUpdatedEventArgs() { Group = group }); ;
        }

        /// <summary>
        /// Sends one AllocateSales transaction for an input and then mirrors it locally. The same
        /// id from Support.GetDummyRecId is sent as NewRecId and used as the new local line's rec
        /// id, so the transaction and the local line carry the same id.
        /// </summary>
        private void CommitAllocation(ContractPrepListItem contractPrepListItem, ContractPrepTranInput contractPrepTranInput)
        {
            var dummyRecId = Support.GetDummyRecId(session.AppSettings.ProductType);
            var transaction = new Transaction(TransactionType.AllocateSales);
            transaction.Parameters.Add(ParameterType.OrderNo, State.OrderNo);
            transaction.Parameters.Add(ParameterType.ItemNo, contractPrepTranInput.ItemNo);
            transaction.Parameters.Add(ParameterType.Quantity, contractPrepTranInput.Quantity);
            transaction.Parameters.Add(ParameterType.Depot, contractPrepTranInput.Depot);
            transaction.Parameters.Add(ParameterType.RecId, contractPrepListItem.InspRecId);
            transaction.Parameters.Add(ParameterType.Username, session.Userlicence.Username);
            transaction.Parameters.Add(ParameterType.OverrideShortage, contractPrepTranInput.OverrideShortage);
            transaction.Parameters.Add(ParameterType.NewRecId, dummyRecId);
            transaction.Parameters.Add(ParameterType.PackingMode, PackingMode);
            transaction.Parameters.Add(ParameterType.ServicesOverridden, contractPrepTranInput.ServicesOverridden);
            session.SaveTransaction(transaction);

            // Pickable groups only increase the packed quantity on their own line. Every other
            // group splits off a new allocated line.
            if (contractPrepListItem.ListItemType != ContractPrepListItemType.PickableItem)
            {
                CommitAllocationLocal(contractPrepListItem, contractPrepTranInput, dummyRecId);
            }
            else
            {
                CommitPickableLocal(contractPrepListItem, contractPrepTranInput);
            }
        }

        /// <summary>
        /// First() throws if the group's order line is missing. The new line is Allocated, takes
        /// the Hire type when the group line's group type is Hire and Sale otherwise, and sits
        /// under the group line's parent.
        /// </summary>
        private void CommitAllocationLocal(ContractPrepListItem contractPrepListItem, ContractPrepTranInput contractPrepTranInput, String newRecId)
        {
            var groupItem = session.DBData.GetTable<OrderItem>().Where(x => x.InspRecId == contractPrepListItem.InspRecId).First(); //this is the group that this item needs to go under 

            var allocItem = new OrderItem();
            allocItem.OrderNo = groupItem.OrderNo;
            allocItem.ItemNo = contractPrepTranInput.ItemNo;
            allocItem.Description = contractPrepTranInput.Desc;
            allocItem.Quantity = contractPrepTranInput.Quantity;
            allocItem.Status = OrderItem.ItemStatus.Allocated;
            if (groupItem.GroupType == OrderItem.ItemGroupType.Hire)
            {
                allocItem.Type = OrderItem.ItemType.Hire;
            }
            else
            {
                allocItem.Type = OrderItem.ItemType.Sale;
            }
            allocItem.InspRecId = newRecId;
            allocItem.InspParItem = groupItem.InspParItem;
            session.DBData.Save(allocItem);

            // Every line that was a child of the group line is re-parented to the new allocated
            // line.
            var allItems = session.DBData.GetTable<OrderItem>().Where(x => x.InspParItem == groupItem.InspRecId).ToList();
            foreach (var x in allItems)
            {
                x.InspParItem = allocItem.InspRecId;
                session.DBData.Save(x);
            }

            //An accessory cannot be added to its parent after shipping, so moving the accessory from the temp group (groupItem) to the newly allocated item (allocItem).

            groupItem.Quantity -= allocItem.Quantity; //if units not allocated then we still need to allocate these to another item so don't delete. Else just delete as this normally means we've allocated everything.
            
            if (groupItem.Quantity > 0)
            {
                session.DBData.Save(groupItem);
            }
            else
            {
                session.DBData.Delete(groupItem);
            }

        }

        /// <summary>
        /// Does nothing when no order line has the group's rec id.
        /// </summary>
        private void CommitPickableLocal(ContractPrepListItem contractPrepListItem, ContractPrepTranInput contractPrepTranInput)
        {
            var orderItem = session.DBData.GetTable<OrderItem>().FirstOrDefault(x => x.InspRecId == contractPrepListItem.InspRecId);
            if (orderItem != null)
            {
                // This adds the input's quantity to any earlier packed amount.
                orderItem.QuantityPacked += contractPrepTranInput.Quantity;
                session.DBData.Save(orderItem);
            }
        }

        /// <summary>
        /// Rejects completed or abandoned orders, and orders with no line shown for allocation in
        /// the current mode. A rejected order gets one warning with an empty title.
        /// </summary>
        private bool CheckOrderValid(Order order)
        {
            var isValid = true;
            var message = String.Empty;

            if (isValid)
            {
                if (order.Status == Order.OrderStatus.Completed || order.Status == Order.OrderStatus.Abandoned)
                {
                    message = String.Format(salesAllocationTextManager.GetThisOrderIsStatus(), order.StatusName);
                    isValid = false;
                }
            }

            if (isValid && !order.Items.Any(x => x.ShowForAllocation(PackingMode)))
            {
                message = String.Format(salesAllocationTextManager.GetEntityContainsNoGroupItems(), (salesAllocationTextManager.GetOrder()));
                isValid = false;
            }

            if (!isValid)
            {
                ShowMessage?.Invoke(this, new ShowMessageEventArgs(ShowMessageEventArgsBase.MessageType.Warning, String.Empty, message));
            }

            return isValid;
        }

        /// <summary>
        /// Raises the event only when someone has subscribed. The filter bitwise-ORs Description
        /// with Delivery in packing mode or with Collection otherwise.
        /// </summary>
        private void RaiseShowAdvancedSearch(string searchText)
        {
            if (ShowAdvancedSearchOrder != null)
            {
                Int32 searchFilter = (Int32)Support.SearchTypeDefs.Description;
                if (PackingMode)
                {
                    searchFilter = searchFilter | (Int32)Support.SearchTypeDefs.Delivery;
                }
                else
                {
                    searchFilter = searchFilter | (Int32)Support.SearchTypeDefs.Collection;
                }
                var args = new ShowAdvancedSearchEventArgs()
                {
                    SearchText = searchText,
                    SearchFilter = searchFilter
                };
                ShowAdvancedSearchOrder?.Invoke(this, args);
            }
        }

        /// <summary>
        /// The item search always filters by description and limits results to the logged-in depot
        /// when that option is set.
        /// </summary>
        private void RaiseShowAdvancedSeachItem(string searchText)
        {
            if (ShowAdvancedSearchItem != null)
            {
                var args = new ShowAdvancedStockItemSearchEventArgs()
                {
                    SearchText = searchText,
                    SearchFilter = (Int32)Support.SearchTypeDefs.Description,
#pragma warning disable CS0618 // Type or member is obsolete
                    FromLoggedInDepot = session.MobileSystemOptions.OnlyAllocateToStockFromLoggedInDepot
#pragma warning restore CS0618 // Type or member is obsolete
                };

                ShowAdvancedSearchItem?.Invoke(this, args);
            }
        }

        private void RaiseShowMessage(ShowMessageEventArgsBase.MessageType type, string title, string message)
        {
            ShowMessage?.Invoke(this, new ShowMessageEventArgs(type, title, message));
        }

        private void RaisePlaySound(SoundType soundType)
        {
            PlaySound?.Invoke(this, new PlaySoundEventArgs(soundType));
        }

        /// <summary>
        /// Returns true when the caller must stop because a recall event was raised. Quote orders
        /// never stop here, and an empty recall list returns false.
        /// </summary>
        private bool ActionSupplierRecalls(List<SupplierRecallDTO> supplierRecalls, StockItemCorporate item)
        {
            if (State.Order.Status == Order.OrderStatus.Quote)
            {
                return false;
            }
            if (supplierRecalls.Count > 0)
            {
                var recalls = supplierRecalls;

                var postBack = BuildPostback(item, recalls);
                SupplierRecallsFound?.Invoke(this, new SupplierRecallsFoundEventArgs(postBack));
                return true;
            }
            return false;
        }

        private SupplierRecallWarningPostBack BuildPostback(StockItemCorporate item, List<SupplierRecallDTO> supplierRecalls)
        {
            // Unique items on non-quote orders get the Uniqueness message type; all other items
            // get Info.
            var messageType = item.Unique && !State.Order.IsQuote ? SupplierRecallEnums.SupplierRecallMessageType.Uniqueness : SupplierRecallEnums.SupplierRecallMessageType.Info;
            // The continue action repeats the search with recalls ignored and the search config
            // overridden. The book-in action executes a BookTenancyInService transaction for the
            // item.
            var postBack = new SupplierRecallWarningPostBack(//Continue
                                                              () =>
                                                              {
                                                                  SearchForItem(item.ItemNo, true, true);
                                                              },
                                                              //Book in
                                                              () =>
                                                              {
                                                                  session.ExecuteTransaction(TransactionType.BookTenancyInService,
                                                                      ItemHelperCorporate.BuildBookinParameters(item.ItemNo, session));
                                                              }, messageType, supplierRecalls, "", "");
            return postBack;
        }

        /// <summary>
        /// Returns true only after raising an event that hands the decision to the user, so
        /// Allocate adds nothing. The check runs only for corporate, online sessions with the three
        /// options enabled and a Goods item; otherwise it returns false and allocation goes ahead.
        /// </summary>
        private bool AreAnyServicesDue(ContractPrepListItem group, StockItem item, Double quantity)
        {
            //Everything that might have the service due field set to non-blank is adjusted via updates to the PC Apps, as the mobile apps should really only move countries.
            if (!session.IsCorporate ||
                !session.MobileSystemOptions.ValidateServiceDueAllocationsCorp ||
                !session.SystemOptions.AlternateServiceTypes ||
                !session.SystemOptions.HighlightStockShortages ||
                item.Type != StockItemEnums.ItemType.Goods ||
                !session.Online)
            {
                return false;
            }
            else
            {
                //Search the items considering theoretical allocations
                var serviceDueItemsToConsider = serviceDueHelper.GetItemServicesDueCorp(item.ItemNo, State.Order.OrderNo, false, true,
                    false, group.InspRecId, 0);
                if (serviceDueItemsToConsider.Any())
                {
                    var firstResultInListStockItem = serviceDueItemsToConsider.First();
                    // A message-only warning means only the parent lines cause the due service.
                    // Its postback re-calls Allocate with both overrides set and the first
                    // result's note.
                    if (!String.IsNullOrWhiteSpace(firstResultInListStockItem?.WarningMessage) && firstResultInListStockItem.MessageOnly)
                    {
                        //Just the parent(s) cause the service due status
                        //Allow the user to back out or allocate the parent too
                        var postBack = new ServiceDueWarningAllocationPostBack(() =>
                        {
                            Allocate(group, item, quantity, true, true, firstResultInListStockItem.ServicesOverriddenForNote);
                        });

                        ServiceDueWarning?.Invoke(this, new AllocationItemServiceDueWarningEventArgs(firstResultInListStockItem.WarningMessage, postBack, null, String.Empty, String.Empty,
                            ServiceDueEnums.ScreenServiceDueFrom.SalesAllocation, null));
                        return true; //Allocation of service items may succeed no further action taken
                    }
                    else
                    {
                        // No message and not message-only means other country-level services are
                        // due, and the whole result list goes to the screen.
                        if (String.IsNullOrWhiteSpace(firstResultInListStockItem?.WarningMessage) && !firstResultInListStockItem.MessageOnly && serviceDueItemsToConsider.Count > 0)
                        {
                            //If we try and book out and get the results back without the ServiceDueResult = true then it means there are different country level services that are due
                            CountryLevelServiceDueWarning?.Invoke(this, new AllocationItemServiceDueWarningEventArgs(string.Empty, null, serviceDueItemsToConsider, item.ItemNo, item.Description,
                                ServiceDueEnums.ScreenServiceDueFrom.SalesAllocation, null));
                            return true;
                        }
                    }
                }
                else
                {
                    //Code isn't designed to deal with blank results
                    //Sensible to assume that if everything is possible and no services are due, we can return false here. This shouldn't really occur
                    return false;
                }
            }
            // Reached when the first result has a message but is not message-only, or is
            // message-only with no message; both cases let allocation go ahead.
            return false;    
        }
        /// <summary>
        /// Processes the service due results for an AUTOallocation. As all service due results will be parent service only and none with low stock, this is separately handled via a simplified method
        /// </summary>
        /// <param name="result"></param>
        /// <param name="servItems"></param>
        public void ProcessServiceDueResults(ServiceDueEnums.ServiceDueResult result, List<ServiceDueSearchResult> servItems)
        {
            //Autoallocate, no message box. Check answer.
            var firstResult = servItems.FirstOrDefault();
            var group = firstResult.AllocGroup;
            var item = firstResult.StkItem;

            if (result == ServiceDueEnums.ServiceDueResult.ContinueBookInService)
            {
                //Book all items in country out of service
                BookCountryLevelIntoService?.Invoke(this, new AllocationItemServiceDueWarningEventArgs(string.Empty, null, servItems, item.ItemNo, item.Description,
                    default(ServiceDueEnums.ScreenServiceDueFrom), null));
            }

            if (result == ServiceDueEnums.ServiceDueResult.ContinueAllocate)
            {
                var overriddenNote = string.Empty;
                // Notes are joined with no separator; for example, "A" and "B" give "AB".
                foreach (var resultItem in servItems)
                {
                    overriddenNote += resultItem.ServicesOverriddenForNote;
                }

                //Allow service item to be allocated, but note this 
                Allocate(group, item, 1.0, overrideShortage: true, overrideServiceDue: true, servicesOverridden: overriddenNote);
            }
        }

        /// <summary>
        /// Sort items
        /// </summary>
        /// <returns></returns>
        public List<ContractPrepListItem> SortItems(List<ContractPrepListItem> items)
        {
            //Item sorter dictionaries
            var dictionary = new Dictionary<string, Func<ContractPrepListItem, object>>(StringComparer.OrdinalIgnoreCase)
            {
                //Sorting for the allocate page only applies to items
                {"ItemDescription", x => x.Description},
                {"ItemNumber", x => x.ItemNo},
                {"SubGroup", x => x.Description},
            };

            var filter = session.MobileSystemOptions?.FilterKeyword;

            if (String.IsNullOrEmpty(filter) || session.IsCorporate)
            {
                return items;
            }

            return SortingHelper.SortByProperty(items, dictionary, filter, x => x.Parent, x => x.InspRecId);
        }
    }


}
