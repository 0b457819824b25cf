/*
 * Abstract base for a hire allocation controller. It keeps one HireAllocationState for the open
 * contract, stores it through Session.DBApp, and reports each change to the UI through events. A
 * session starts with SearchForContract. It looks up and checks the contract, switches the state
 * to Allocate and loads the allocation lines. It then saves a JSON snapshot and rebuilds State
 * from it through Initialize. Allocations live in each group's TransactionInputs until
 * CommitAllocations passes the state to itemCommitter and then calls Reset. Derived classes supply
 * item loading, item search, allocation and the contract search filter, and must assign the worker
 * fields, because the base never sets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using elsaRa.Mobile.AppBusinessServices.Allocations.HireAdvanced.Result;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Builder;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Committer;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Loader;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Searcher;
using elsaRa.Mobile.AppBusinessServices.ContractFilters;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;

using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Hire
{
    public abstract class HireAllocationControllerBase : IPackageGroup, IExecuteAllAllocations, IExecuteAllocations, IHasAvailableItems
    {
        /// <summary>
        /// Only session, allocationHelper and textManager are null-checked. The child contract list
        /// is joined with spaces, so ["C1","C2"] becomes "C1 C2". A null bay is allowed, and
        /// GetContainerText then leaves the bay out.
        /// </summary>
        public HireAllocationControllerBase(
            IAppServices session,
            IAllocationHelper allocationHelper,
            IHireAllocationTextManager textManager,
            List<string> childContracts,
            string bay)
        {
            Session = session ?? throw new ArgumentNullException(nameof(session));
            this.allocationHelper = allocationHelper ?? throw new ArgumentNullException(nameof(allocationHelper));
            this.textManager = textManager ?? throw new ArgumentNullException(nameof(textManager));
            itemHelper = ItemHelper.GetProductSpecificInstance(session);
            this.childContracts = string.Join(" ", childContracts);
            this.bay = bay;
        }

        public event EventHandler FormStateChanged;

        public event EventHandler Updated;

        public event EventHandler ContainerChanged;

        public event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchContract;

        public event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;

        public event EventHandler<ItemSearchEventArgs> ItemSearchCompleted;

        public event EventHandler<ItemUpdatedEventArgs> ItemUpdated;

        public event EventHandler<OpenNonUniqueQuantitiesEventArgs> OpenNonUniqueQuantities;

        public event EventHandler<OpenMeteredItemScreenEventArgs> OpenMeteredItemScreen;

        public event EventHandler<ItemSearchEventArgs> ItemUnAllocatable;

        public event EventHandler<ItemSearchEventArgs> ItemUnAllocatableHighValueItem;

        public event EventHandler<ItemSearchEventArgs> ItemCannotAllocateToGroup;

        public event EventHandler<ItemSearchEventArgs> NonUniqueItemCannotIdentifyComposedItem;

        public event EventHandler<ItemSearchEventArgs> ItemIsDisassembled;

        public event EventHandler<OverrideEventArgs> OverrideRequested;

        public event EventHandler ShowOverrideMessage;

        public event EventHandler<PackageGroupQuestionEventArgs> ShowPackageGroupQuestion;

        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        public event EventHandler<ShowFilterEventArgs> ShowFilter;

        public event EventHandler<AutoAddItemEventArgs> AutoAddContainer;

        public event EventHandler<PlaySoundEventArgs> PlaySound;

        /// <summary>
        /// Stays null until Initialize or Reset assigns it, and the list and contract properties
        /// below read it directly.
        /// </summary>
        public HireAllocationState State { get; set; }

        public bool ProdGrpSearch { get; set; }

        public ContractPrepListItem Group { get; set; }

        protected readonly IAllocationHelper allocationHelper;
        protected readonly ItemHelper itemHelper;
        protected readonly IHireAllocationTextManager textManager;

        protected IAppServices Session { get; }
        /// <summary>
        /// Not readonly, because ResetStateObject empties it, so after a Reset every contract
        /// lookup and item load passes an empty child list.
        /// </summary>
        protected string childContracts;
        protected readonly string bay;

        /// <summary>
        /// The base never assigns these workers. itemsLoader must be set before
        /// GetAllAllocationItems is called, and itemCommitter before CommitAllocations.
        /// </summary>
        protected AllocationsItemSearcherBase itemSearcher;
        protected AllocationItemsLoaderBase itemsLoader;
        protected CommitterBase itemCommitter;
        protected AllocationBuilderBase allocationBuilder;
        
        public List<string> AvailableItems { get; set; }

        public bool GetLiveAllocationsMode { get { return Session.MobileSystemOptions.LiveAllocations; } }

        public List<ContractPrepListItem> DetailItems
        {
            get { return State.ListItems; }
        }

        public List<ContractPrepListItem> SummaryItems
        {
            get { return State.SummaryItems; }
        }

        public List<AddItem.AddedItem> AddedItems
        {
            get { return State.AddedItems; }
        }

        public Contract Contract
        {
            get { return State.Contract; }
        }

        public bool ContractLoaded
        {
            // Only the Allocate form state counts as loaded, so the Search state and a freshly
            // reset state both give false.
            get { return State.State == HireAllocationState.FormState.Allocate; }
        }

        public bool AllocateByProjectGroup
        {
            get { return Session.MobileSystemOptions.AllocateByProjectGroup; }
        }

        /// <summary>
        /// Initialize takes containerLock and then itemLock, while the other members that lock here
        /// take only itemLock.
        /// </summary>
        protected readonly object itemLock = new object();
        protected object containerLock = new object();

        /// <summary>
        /// Serializes the whole state into its own TemporaryState field and flushes that object, so
        /// that Initialize can rebuild a full copy from the stored JSON.
        /// </summary>
        public void SaveState()
        {
            lock (itemLock)
            {
                // The field is cleared before the snapshot is taken, so the saved JSON never
                // contains an earlier snapshot.
                State.TemporaryState = null;
                var serializedObject = JsonConvert.SerializeObject(State);

                // After the flush, the in-memory State still carries the snapshot string until
                // Initialize replaces State.
                State.TemporaryState = serializedObject;

                Session.DBApp.FlushSingle(State);
            }
        }

        /// <summary>
        /// Besides replacing State, this empties childContracts. Stored Hire filters are cleared
        /// only when ResetFiltersPerContract is on.
        /// </summary>
        public virtual void Reset()
        {
            if (Session.MobileSystemOptions.ResetFiltersPerContract)
            {
                ContractFilterHelper.ClearFilter(Session.DBData, MenuSource.Hire);
            }
            ResetStateObject();
            RaiseStateChanged();
        }

        /// <summary>
        /// When the stored object holds a snapshot, State becomes a new object deserialized from
        /// that JSON, not the loaded instance. The snapshot field is cleared on the copy. When
        /// there is no snapshot, the loaded object is used as it is.
        /// </summary>
        public virtual void Initialize()
        {
            lock (containerLock)
            {
                lock (itemLock)
                {
                    var state = Session.DBApp.LoadSingle<HireAllocationState>();

                    if (state.TemporaryState != null)
                    {
                        State = JsonConvert.DeserializeObject<HireAllocationState>(state.TemporaryState);
                        State.TemporaryState = null;
                    }
                    else
                    {
                        State = state;
                    }
                }
            }
            
            // ProdGrpSearch is only ever switched on here and is never set back to false.
            if (Session.SystemOptions.AllocateFromProductGroup)
            {
                ProdGrpSearch = true;
            }

            // Summaries are derived from ListItems, so they are rebuilt after every reload.
            RefreshSummaryItems();
            RaiseStateChanged();
        }

        public Dictionary<int, string> GetAvailableItems(string itemNo)
        {
            return allocationHelper.GetAvailableItems(itemNo, this);
        }

        /// <summary>
        /// Returns false and leaves State untouched when no contract is found or when it belongs to
        /// another depot that options forbid. In those cases no state-changed event is raised. Only
        /// the validation branch below changes the form state.
        /// </summary>
        public virtual bool SearchForContract(string contNo)
        {
            var contract = allocationHelper.GetContractForAllocation(contNo, childContracts);
            if (contract == null)
            {
                RaiseShowAdvancedSearch(contNo);
                return false;
            }
            if (!contract.HireDepot.Equals(Session.Depot) && Session.MobileSystemOptions.CannotOpenContractsInOtherDepots)
            {
                RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, Common.Resources.Strings.Contract, Common.Resources.Strings.CannotOpenContractsInOtherDepots);
                return false;
            }

            var validLoaded = IsContractValid(contract);
            if (validLoaded)
            {
                State.State = HireAllocationState.FormState.Allocate;
                State.ContNo = contract.ContNo;
                State.Contract = contract;

                // With the automatic group filter on, items are not loaded here. The filter is
                // shown further down instead, and a later SetFilter call loads the items.
                if (!Session.MobileSystemOptions.ShowGroupFilterAutomatically)
                {
                    LoadAllocationItems();
                }

                // Saving before Initialize makes Initialize rebuild State from the snapshot just
                // written, and then refresh the summaries.
                SaveState();
                Initialize();
            }
            else
            {
                State.State = HireAllocationState.FormState.Search;
                State.ContNo = string.Empty;
                State.Contract = null;
            }

            RaiseStateChanged();

            // DisableBackControls is true only while the ShowFilter handlers run, since the event
            // is raised synchronously, and it is switched off again once they return.
            if (State.State == HireAllocationState.FormState.Allocate && Session.MobileSystemOptions.ShowGroupFilterAutomatically)
            {
                State.DisableBackControls = true;
                RaiseShowFilter(true);
                State.DisableBackControls = false;
            }

            return validLoaded;
        }

        /// <summary>
        /// Returns an empty string when the quantity is acceptable, and otherwise the first failing
        /// message. The checks run in a fixed order: numeric, not above what remains, above zero.
        /// With QuantityRemaining 3, "abc" fails as not numeric, "5" fails as more than
        /// outstanding, and "0" or "-2" fails as not above zero.
        /// </summary>
        public string ValidateAllocation(ContractPrepListItem group, string quantityString)
        {
            lock (itemLock)
            {
                var quantity = 0d;
                if (!double.TryParse(quantityString, out quantity))
                {
                    return textManager.GetQuantityMustBeNumeric();
                }

                quantity = quantityString.ConvertToDouble();

                if (quantity > group.QuantityRemaining)
                {
                    return textManager.GetQuantityIsMoreThanOutstanding();
                }

                if (quantity <= 0)
                {
                    return textManager.GetQuantityMustBeAboveZero();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The commit and the Reset both run under itemLock, so state-changed handlers raised by
        /// Reset also run while the lock is held.
        /// </summary>
        public virtual void CommitAllocations()
        {
            lock (itemLock)
            {
                itemCommitter.CommitChanges(State, bay);

                Reset();
            }
        }

        public void CancelAllocations(ContractPrepListItem group)
        {
            lock (itemLock)
            {
                // A new empty list is assigned rather than clearing the old one, so any other
                // reference to the previous list keeps its entries.
                group.TransactionInputs = new List<ContractPrepTranInput>();
                RaiseItemUpdated(group);
            }
        }

        public void CancelAllocation(ContractPrepListItem group, ContractPrepTranInput item)
        {
            lock (itemLock)
            {
                group.TransactionInputs.Remove(item);
                RaiseItemUpdated(group);
            }
        }

        /// <summary>
        /// Sends one PHAHideCompletedItems transaction per fully processed line, keyed by its
        /// InspRecId. It must run before those lines are removed from ListItems.
        /// </summary>
        void MarkItemAsHiddenFromMobile()
        {
            foreach (var item in State.ListItems.Where(x => x.FullyProcessed))
            {
                var hideAllocatedItemsParameters = new HideAllocatedItemsParameters
                {
                    CIRecid = item.InspRecId
                };

                Session.ExecuteTransaction(TransactionType.PHAHideCompletedItems, hideAllocatedItemsParameters);
            }
        }

        /// <summary>
        /// Runs without itemLock. The loader fills the passed state directly, using the current
        /// child contract list.
        /// </summary>
        public void GetAllAllocationItems()
        {
            itemsLoader.GetAllAllocationItems(State, childContracts);

            RaiseStateChanged();
        }

        public void RemoveAllocatedItems()
        {
            lock (itemLock)
            {
                // Only an office session sends the hide transactions. Every session removes the
                // fully processed lines locally.
                if (Session.IsOffice)
                {
                    MarkItemAsHiddenFromMobile();
                }

                State.ListItems.RemoveAll(x => x.FullyProcessed);
                RaiseStateChanged();
            }
        }

        public void RaiseShowNonUniqueQuantitiesScreen(StockItem item, ContractPrepListItem group)
        {
            OpenNonUniqueQuantities?.Invoke(this, new OpenNonUniqueQuantitiesEventArgs(item, group));
        }

        public void RaiseShowMeteredItemScreen(StockItem item, ContractPrepListItem group)
        {
            OpenMeteredItemScreen?.Invoke(this, new OpenMeteredItemScreenEventArgs(item, group));
        }

        /// <summary>
        /// Does nothing outside the Allocate state. Otherwise it fetches the contract again and
        /// reloads the allocation lines under the current filter.
        /// </summary>
        public virtual void SetFilter()
        {
            if (State.State == HireAllocationState.FormState.Allocate)
            {
                State.Contract = allocationHelper.GetContractForAllocation(State.ContNo, childContracts);
                LoadAllocationItems();
                RaiseStateChanged();
            }
        }

        /// <summary>
        /// Stores the group only when it has no Parent or when some detail line names it as parent.
        /// A line whose Parent is "12" and that has no children is not stored.
        /// </summary>
        public void SetSelectedGroup(ContractPrepListItem group)
        {
            var isTopLevelOrHasChildren = string.IsNullOrEmpty(group.Parent) || DetailItems.Any(x => x.Parent == group.InspRecId);
            if (isTopLevelOrHasChildren)
            {
                Session.DBApp.FlushSingle(new SelectedGroup { SelectedGroupRecid = group.InspRecId });
            }
        }

        /// <summary>
        /// Joins the parent container, the current container and the bay with " - ", skipping empty
        /// parts. For example, "P1", "C2" and bay "B3" give "P1 - C2 - " followed by the bay label
        /// and "B3". A current container equal to the parent, ignoring case, is not repeated. All
        /// parts empty give "".
        /// </summary>
        public string GetContainerText()
        {
            var value = string.Empty;

            if (!string.IsNullOrEmpty(State.ParentContainer))
            {
                value += State.ParentContainer;
            }

            if (!string.IsNullOrEmpty(State.CurrentContainer) && !string.Equals(State.ParentContainer, State.CurrentContainer, StringComparison.CurrentCultureIgnoreCase))
            {
                if (!string.IsNullOrEmpty(value))
                {
                    value += " - ";
                }
                value += State.CurrentContainer;
            }

            if (!string.IsNullOrEmpty(bay))
            {
                if (!string.IsNullOrEmpty(value))
                {
                    value += " - ";
                }
                value += $"{textManager.GetBay()} {bay}";
            }
            return value;
        }

        /// <summary>
        /// Must run after ListItems changes for SummaryItems to match it.
        /// </summary>
        public void RefreshSummaryItems()
        {
            State.SummaryItems = ContractPrepListItem.CreateSummaryItems(State.ListItems, textManager);
        }

        void ResetStateObject()
        {
            State = new HireAllocationState();
            childContracts = string.Empty;
        }

        protected void RaiseItemUpdated(ContractPrepListItem group)
        {
            ItemUpdated?.Invoke(this, new ItemUpdatedEventArgs { Group = group });
        }

        /// <summary>
        /// The status check comes first. A cancelled or returned contract gets a message that
        /// includes the status name. The parameter-set check runs only when the status passes. A
        /// failure shows a warning with an empty title.
        /// </summary>
        bool IsContractValid(Contract contract)
        {
            var isValid = true;
            var message = string.Empty;

            if (isValid)
            {
                if (contract.Status == Contract.StatusEnum.Cancelled || contract.Status == Contract.StatusEnum.Returned)
                {
                    message = string.Format(textManager.GetThisContractIsStatus(), textManager.GetContractStatusName(contract));
                    isValid = false;
                }
            }

            if (isValid && contract.WrongParameterSet)
            {
                message = textManager.GetWrongParameterSet();
                isValid = false;
            }
            
            if (!isValid)
            {
                RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, string.Empty, message);
            }
            return isValid;
        }

        /// <summary>
        /// Raises FormStateChanged and then Updated, each with fresh empty args.
        /// </summary>
        protected void RaiseStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
            Updated?.Invoke(this, new EventArgs());
        }

        public void RaiseShowMessage(ShowMessageEventArgsBase.MessageType type, string title, string message)
        {
            ShowMessage?.Invoke(this, new ShowMessageEventArgs(type, title, message));
        }

        public void RaiseShowPackageGroupQuestion(PackageGroupQuestionEventArgs args)
        {
            ShowPackageGroupQuestion?.Invoke(this, args);
        }

        protected void RaiseShowOverrideMessage()
        {
            ShowOverrideMessage?.Invoke(this, new EventArgs());
        }

        protected void RaiseShowAdvancedSearch(string searchText)
        {
            ShowAdvancedSearchContract?.Invoke(this, new ShowAdvancedSearchEventArgs
            {
                SearchText = searchText,
                SearchFilter = GetContractSearchFilter()
            });
        }

        /// <summary>
        /// The arguments are built only when a handler is subscribed. The default ProdGrpHire maps
        /// to StockItemType.None, ProdGrpSale maps to ForSale, and every other group type maps to
        /// Hire.
        /// </summary>
        protected void RaiseShowAdvancedSearchItem(string searchText, ElsaRaGroupType saleGroup = ElsaRaGroupType.ProdGrpHire)
        {
            if (ShowAdvancedSearchItem != null)
            {
                var args = new ShowAdvancedStockItemSearchEventArgs();

                args.SearchText = searchText;
                args.SearchFilter = (int)StockItemFilterType.AnyItemWildCard;
                args.FromLoggedInDepot = Session.MobileSystemOptions.OnlyAllocateToStockFromLoggedInDepot;

                if (saleGroup == ElsaRaGroupType.ProdGrpHire)
                {
                    args.Type = StockItemType.None;
                }
                else if (saleGroup == ElsaRaGroupType.ProdGrpSale)
                {
                    args.Type = StockItemType.ForSale;
                }
                else
                {
                    args.Type = StockItemType.Hire;
                }

                ShowAdvancedSearchItem(this, args);
            }
        }

        /// <summary>
        /// Used as the SearchFilter for the advanced contract search raised when a contract number
        /// is not found.
        /// </summary>
        protected abstract int GetContractSearchFilter();

        protected void RaiseContainerChanged()
        {
            ContainerChanged?.Invoke(this, new EventArgs());
        }

        protected void RaiseAutoAddContainer(string itemNo)
        {
            AutoAddContainer?.Invoke(this, new AutoAddItemEventArgs(itemNo, true));
        }

        protected void RaisePlaySound(Constants.SoundType soundType)
        {
            PlaySound?.Invoke(this, new PlaySoundEventArgs(soundType));
        }

        /// <summary>
        /// Any result that has the ItemFound flag set plays the positive beep, even when combined
        /// with other flags. Any other result plays the negative beep through the other overload.
        /// </summary>
        protected void RaisePlaySound(AllocationsItemSearcherBase.SearchResult searchResult)
        {
            Constants.SoundType? soundType = null;

            if (searchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.ItemFound))
            {
                soundType = Constants.SoundType.BeepPositive;
            }
            else if (searchResult != AllocationsItemSearcherBase.SearchResult.ItemFound)
            {
                RaisePlaySound(Constants.SoundType.BeepNegative);
            }

            if (soundType != null)
            {
                PlaySound?.Invoke(this, new PlaySoundEventArgs(soundType.Value));
            }
        }

        protected void RaiseItemSearchCompleted(ItemSearchEventArgs eventArgs)
        {
            ItemSearchCompleted?.Invoke(this, eventArgs);
        }

        protected void RaiseItemIsUnallocatable(ItemSearchEventArgs eventArgs)
        {
            ItemUnAllocatable?.Invoke(this, eventArgs);
        }

        protected void RaiseItemUnAllocatableHighValueItem(ItemSearchEventArgs eventArgs)
        {
            ItemUnAllocatableHighValueItem?.Invoke(this, eventArgs);
        }

        protected void RaiseItemCannotBeAllocatedToThisGroup(ItemSearchEventArgs eventArgs)
        {
            ItemCannotAllocateToGroup?.Invoke(this, eventArgs);
        }

        protected void RaiseNonUniqueItemCannotBeUsedToIdentifyComposedItem(ItemSearchEventArgs eventArgs)
        {
            NonUniqueItemCannotIdentifyComposedItem?.Invoke(this, eventArgs);
        }

        protected void RaiseItemIsDisassembled(ItemSearchEventArgs eventArgs)
        {
            ItemIsDisassembled?.Invoke(this, eventArgs);
        }

        protected void RaiseOverrideRequested(OverrideEventArgs eventArgs)
        {
            OverrideRequested?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Returns early when nothing is subscribed. Filter quantities are fetched only in the
        /// Allocate state and while online, so an offline filter opens without them.
        /// </summary>
        public void RaiseShowFilter(bool disableBackControls)
        {
            if (ShowFilter == null)
            {
                return;
            }

            var args = new ShowFilterEventArgs();

            if (State.State == HireAllocationState.FormState.Allocate)
            {
                if (Session.Online)
                {
                    CallGetFilter(args);
                }
            }

            args.FilterType = (FilterTypeEnum.FilterType)Session.MobileSystemOptions.GetFilterByModeAllocation(Session);
            args.MenuSource = MenuSource.Hire;
            args.DisableBackControls = disableBackControls;

            ShowFilter?.Invoke(this, args);
        }

        /// <summary>
        /// Reads Contract from State, so it depends on a loaded contract. That holds because
        /// RaiseShowFilter calls it only in the Allocate state.
        /// </summary>
        protected virtual void CallGetFilter(ShowFilterEventArgs args)
        {
            allocationHelper.GetFilterQuantitiesOnline(args, Contract.ContNo, childContracts, false, State.PushMessageRecId);
        }

        /// <summary>
        /// Called by SearchForContract and SetFilter to fill the allocation lines for the current
        /// contract and filter.
        /// </summary>
        protected abstract void LoadAllocationItems();

        public abstract bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false);

        /// <summary>
        /// The override flags and the list of overridden services have defaults, so callers can
        /// allocate without supplying any overrides.
        /// </summary>
        public abstract bool Allocate(ContractPrepListItem group, StockItem item, double quantity, bool overrideShortage, bool overrideServiceDue = false, string servicesOverridden = "");

        public abstract void AutoAllocate(StockItem item);
    }
}
