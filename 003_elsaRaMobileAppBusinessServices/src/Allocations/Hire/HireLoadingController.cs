/*
 * Drives the loading of stock against a hire contract on top of HireAllocationControllerBase, with
 * the work split across worker objects built once in the constructor: an items loader, a
 * committer, a searcher, an allocation builder and a background refresh worker. Operations that
 * read or change State first stop the refresh worker, do their work and then restart it, and those
 * that change State also hold the shared itemLock. Allocating a container also allocates its
 * unprocessed contents. When live allocations are enabled and the device is online, the contents
 * go out as one containerpacking transaction; otherwise each one is allocated through Allocate. A
 * small postback class that just runs a stored action sits alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Committer;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Loader;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Searcher;
using elsaRa.Mobile.AppBusinessServices.Allocations.ReplaceItems;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.SearchEventArgs;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Hire
{
    public class HireLoadingController : HireAllocationControllerBase, IAllocationController, IPackageGroup, IExecuteAllAllocations, IExecuteAllocations, IValidateAllocation, IHasAvailableItems, IAllocationItemsController, IItemsList, IHasDetailItems, IAllocationTaskFragmentController, IGroupController
    {
        /// <summary>
        /// Used only when packing container contents on the live path, to send the containerpacking
        /// transaction.
        /// </summary>
        private readonly IHireLoadingHelper hireLoadingHelper;
        /// <summary>
        /// Built here rather than injected; it turns replace-item requests into transactions and
        /// applies replacements against this controller.
        /// </summary>
        private readonly ReplaceItemsHelper replaceItemsHelper;

        /// <summary>
        /// Assigned in BuildProcessWorkers during construction, so it is set before any Start or
        /// Stop call can reach it.
        /// </summary>
        private LoadingRefreshWorker refreshWorker;

        /// <summary>
        /// Both events are raised only through the delegates handed to the allocation builder, so
        /// the builder decides when the quantity and metered screens open.
        /// </summary>
        public event EventHandler<OpenNonUniqueQuantitiesEventArgs> OpenNonUniqueQuantitiesForLoading;
        public event EventHandler<OpenMeteredItemScreenEventArgs> OpenMeteredItemScreenForLoading;

        public HireLoadingController(
            IAppServices session,
            IAllocationHelper allocationHelper,
            IHireAllocationTextManager textManager,
            IHireLoadingHelper hireLoadingHelper,
            List<string> childContracts,
            string bay)
            : base(session, allocationHelper, textManager, childContracts, bay)
        {
            // Fails fast, because the live container-packing path depends on this helper.
            this.hireLoadingHelper = hireLoadingHelper ?? throw new ArgumentNullException(nameof(hireLoadingHelper));
            replaceItemsHelper = new ReplaceItemsHelper(session, textManager);

            // Runs after the base constructor, so Session, allocationHelper, textManager and
            // itemHelper are already available to the workers.
            BuildProcessWorkers();
        }

        public void StartRefreshThread()
        {
            // Hands the shared itemLock and this controller to the worker, so background refreshes
            // can coordinate with the locked operations below.
            refreshWorker.StartRefreshThread(itemLock, this);
        }

        public void StopRefreshThread()
        {
            refreshWorker.StopRefreshThread();
        }

        public bool GetPackingModeFlag { get; }

        public override void CommitAllocations()
        {
            // Stops background refreshes first so State is not refreshed while it is being
            // committed and reset.
            StopRefreshThread();
            lock (itemLock)
            {
                // Pending replacements are saved as taskstockreqreplace transactions before the
                // item changes are committed.
                foreach (ReplaceItemsDTO x in State.ReplaceItems)
                {
                    Session.SaveTransaction(CommonData.Enums.TransactionType.taskstockreqreplace, replaceItemsHelper.BuildParameters(x, false));
                }

                itemCommitter.CommitChanges(State, bay);
                // Reset runs inside the lock, so no other locked operation can see state that is
                // already committed but not yet reset.
                Reset();
            }
            StartRefreshThread();
        }

        public override bool SearchForItem(string itemNo, bool overrideConfiguredSearch = false)
        {
            StopRefreshThread();
            // Runs without itemLock; only the refresh thread is paused around the search.
            AllocationsItemSearcherBase.ItemSearchResult searchResult = itemSearcher.SearchForItem(itemNo, State, Group);

            // The event fires only when the result equals ItemFound exactly, and a found result
            // with no StockItem throws.
            if (searchResult.SearchResult == AllocationsItemSearcherBase.SearchResult.ItemFound)
                RaiseItemSearchCompleted(new ItemSearchEventArgs(searchResult.StockItem ?? throw new NullReferenceException(nameof(searchResult.StockItem))));

            RaisePlaySound(searchResult.SearchResult);

            StartRefreshThread();

            // HasFlag is used here, so a result that combines ItemFound with other flags returns
            // true even though no search-completed event was raised above.
            return searchResult.SearchResult.HasFlag(AllocationsItemSearcherBase.SearchResult.ItemFound);
        }

        public override bool Allocate(ContractPrepListItem group, StockItem item, double quantity, bool overrideShortage, bool overrideServiceDue = false, string servicesOverridden = "")
        {
            StopRefreshThread();
            bool success;
            // The lock is re-entrant for the same thread, so the nested Allocate calls made by
            // offline container packing can take it again.
            lock (itemLock)
            {
                success = allocationBuilder.Allocate(State, group, item, quantity, overrideShortage, bay, overrideServiceDue, servicesOverridden);

                if (success)
                {
                    // Summary rows are refreshed only after a successful allocation.
                    itemsLoader.RefreshSummaryItems(State);
                }

                // Automatically add container contents
                if (success && item.IsContainer)
                {
                    // Contents are packed only when the container itself was allocated. The
                    // state-changed event is raised in both branches, including after a failed
                    // allocation.
                    PackContainerContents(item.ItemNo);
                    RaiseStateChanged();
                }
                else
                {
                    RaiseStateChanged();
                }
            }

            StartRefreshThread();
            return success;
        }

        public override void AutoAllocate(StockItem item)
        {
            StopRefreshThread();
            lock (itemLock)
            {
                // The builder reports no result, so container contents are packed whenever the
                // item is a container.
                allocationBuilder.AutoAllocate(State, item, ProdGrpSearch, bay);

                // Automatically add container contents
                if (item.IsContainer)
                {
                    PackContainerContents(item.ItemNo);
                    RaiseStateChanged();
                }
                else
                {
                    RaiseStateChanged();
                }
            }

            StartRefreshThread();
        }

        public void ReplaceItemsLive(string replaceItemsJson)
        {
            StopRefreshThread();
            lock (itemLock)
            {
                // The helper receives this controller and does its work while the lock is held.
                // The Standard variant below follows the same pattern.
                replaceItemsHelper.ReplaceItemsLive(replaceItemsJson, this);
            }
            StartRefreshThread();
        }

        public void ReplaceItemsStandard(string replaceItemsJson)
        {
            StopRefreshThread();
            lock (itemLock)
            {
                replaceItemsHelper.ReplaceItemsStandard(replaceItemsJson, this);
            }
            StartRefreshThread();
        }

        protected override int GetContractSearchFilter()
        {
            return 9;
        }

        protected override void LoadAllocationItems()
        {
            StopRefreshThread();
            lock (itemLock)
            {
                // Loads the items for the main contract and every child contract into State.
                itemsLoader.GetAllocationItems(State, childContracts);
            }
            StartRefreshThread();
        }

        protected override void CallGetFilter(ShowFilterEventArgs args)
        {
            // Fetches filter quantities online for the contract and its child contracts, scoped to
            // the push-message record held in State.
            allocationHelper.GetFilterQuantitiesOnline(args, Contract.ContNo, childContracts, true, State.PushMessageRecId);
        }


        private void RaiseShowNonUniqueQuantitiesScreenForLoading(StockItem item, ContractPrepListItem group)
        {
            // With no subscribers, nothing happens.
            OpenNonUniqueQuantitiesForLoading?.Invoke(this, new OpenNonUniqueQuantitiesEventArgs(item, group));
        }

        private void RaiseShowMeteredItemScreenForLoading(StockItem item, ContractPrepListItem group)
        {
            OpenMeteredItemScreenForLoading?.Invoke(this, new OpenMeteredItemScreenEventArgs(item, group));
        }

        private void BuildProcessWorkers()
        {
            // Kept as the concrete type so the refresh delegate below can call RefreshSummaryItems
            // on it directly.
            HireLoadingItemsLoader itemsLoaderTemp = new HireLoadingItemsLoader(allocationHelper, Session, textManager);
            itemsLoader = itemsLoaderTemp;

            // The committer is given a callback into CancelAllocation so it can cancel an item's
            // allocation through this controller.
            LoadingItemsCommitter itemCommitterTemp = new LoadingItemsCommitter(Session, allocationHelper, textManager, RaiseShowMessage,
                (item, tran) =>
                {
                    CancelAllocation(item, tran);
                });
            itemCommitter = itemCommitterTemp;

            RaiseEventDelegates delegates = new RaiseEventDelegates
            {
                RaiseShowAdvancedSearchForItems = RaiseShowAdvancedSearchItem
            };
            itemSearcher = new HireLoadingItemSearcher(Session, delegates, itemHelper);

            Allocations.ProcessWorkers.Builder.AllocationBuilder.RaiseEventDelegates allocationBuilderDelegates =
                new Allocations.ProcessWorkers.Builder.AllocationBuilder.RaiseEventDelegates
                {
                    RaiseShowMessage = RaiseShowMessage,
                    RaiseOverrideRequested = (eventArgs) =>
                    {
                        RaiseOverrideRequested(eventArgs);
                    },
                    RaiseItemUpdated = RaiseItemUpdated,
                    SetSelectedGroup = SetSelectedGroup,
                    RaisePlaySound = RaisePlaySound,
                    RaiseShowNonUniqueQuantitiesScreen = RaiseShowNonUniqueQuantitiesScreenForLoading,
                    RaiseMeteredItemScreen = RaiseShowMeteredItemScreenForLoading
                };

            // The builder shares the committer instance built above, not a new one.
            allocationBuilder = new Allocations.ProcessWorkers.Builder.HireLoadingAllocationBuilder(Session, allocationBuilderDelegates, textManager, itemCommitterTemp);

            LoadingRefreshWorker.Delegates refreshWorkerDelegates = new LoadingRefreshWorker.Delegates
            {
                RaiseShowMessage = RaiseShowMessage,
                RaiseStateChanged = RaiseStateChanged,
                RaiseRequestContractReload = () =>
                {
                    // A contract reload request from the refresh worker only shows a warning;
                    // nothing is reloaded here.
                    RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, textManager.GetContractRefreshTitle(), textManager.GetContractRefreshMessage());
                },
                GetNewItems = () => allocationHelper.GetNewAllocationsFromWebService(State.ContNo, childContracts, true, State.PushMessageRecId),
                RefreshSummaryItems = () => { itemsLoaderTemp.RefreshSummaryItems(State); }
            };

            refreshWorker = new LoadingRefreshWorker(Session, refreshWorkerDelegates);
        }

        private void PackContainerContents(string containerNo)
        {
            string allocationIds = string.Empty;
            string allocationQtys = string.Empty;

            // Both conditions are needed. If either is false, every unprocessed content item is
            // allocated one by one instead.
            if (Session.MobileSystemOptions.LiveAllocations && Session.Online)
            {
                // The counter only separates the first match, which starts both lists without a
                // leading comma, from the later ones. For example, contents A (2 left) and B (1
                // left) give "A,B" and "2,1".
                int counter = 1;

                for (int i = 0; i < State.ListItems.Count; i++)
                {
                    ContractPrepListItem item = State.ListItems[i];
                    if (item.Container == containerNo && !item.FullyProcessed)
                    {
                        if (counter == 1)
                        {
                            allocationIds = item.InspRecId;
                            allocationQtys = item.QuantityRemaining.ToString();
                            // Each item's whole remaining quantity is recorded locally under a
                            // dummy record id, corporate or non-corporate to match the session,
                            // before the transaction is sent.
                            item.AddOnAnAllocation(item.QuantityRemaining, Session.IsCorporate ? Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.Corporate) : Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.NonCorporate));

                        }
                        else
                        {
                            allocationIds = allocationIds + "," + item.InspRecId;
                            allocationQtys = allocationQtys + "," + item.QuantityRemaining.ToString();
                            item.AddOnAnAllocation(item.QuantityRemaining, Session.IsCorporate ? Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.Corporate) : Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.NonCorporate));
                        }

                        // Goes one level deeper: items whose Container is this content item's
                        // ItemNo are appended right after it. Deeper levels are not visited.
                        if (Session.MobileSystemOptions.MultilevelContainers)
                        {
                            for (int j = 0; j < State.ListItems.Count; j++)
                            {
                                ContractPrepListItem subItem = State.ListItems[j];
                                if (subItem.Container == item.ItemNo && !subItem.FullyProcessed)
                                {
                                    allocationIds = allocationIds + "," + subItem.InspRecId;
                                    allocationQtys = allocationQtys + "," + subItem.QuantityRemaining.ToString();
                                    subItem.AddOnAnAllocation(subItem.QuantityRemaining, Session.IsCorporate ? Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.Corporate) : Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.NonCorporate));

                                }
                            }
                        }

                        counter++;
                    }
                }

                // No transaction is sent when the container had no unprocessed contents.
                if (allocationIds != string.Empty && allocationQtys != string.Empty)
                {
                    // pid and pqty are parallel comma-separated lists: the n-th id goes with the
                    // n-th quantity.
                    Transaction tran = new Transaction(CommonData.Enums.TransactionType.containerpacking);
                    tran.Parameters.Add(CommonData.Enums.ParameterType.pid, allocationIds);
                    tran.Parameters.Add(CommonData.Enums.ParameterType.pqty, allocationQtys);
                    hireLoadingHelper.RunAllocationTransaction(containerNo, tran, RaiseShowMessage);
                }
            }
            else
            {
                AllocateOffline(containerNo);
            }
            
        }
        private void AllocateOffline(string containerNo)
        {
            // ToList takes a snapshot first, because each Allocate call changes the items being
            // filtered on.
            foreach (ContractPrepListItem container in State.ListItems.Where(x => x.Container == containerNo)
                         .Where(x => !x.FullyProcessed).ToList())
            {

                // Contents whose item number cannot be resolved are skipped without any message.
                StockItem item = itemHelper.GetItem(container.ItemNo, CommonData.Enums.StockItemIdentifierEnum.itemnumber);
                if (item != null)
                {
                    // Goes through the public Allocate, so a content item that is itself a
                    // container has its own contents packed in turn.
                    Allocate(container, item, container.QuantityRemaining, false);
                }
            }
        }

        public List<ContractPrepListItem> SortItems(List<ContractPrepListItem> items)
        {
            // Keys are matched case-insensitively, and both ItemDescription and SubGroup sort by
            // Description.
            var sortingRules = new Dictionary<string, Func<ContractPrepListItem, object>>(StringComparer.OrdinalIgnoreCase)
            {
                { "ItemDescription", x => x.Description },
                { "ItemNumber", x => x.ItemNo },
                { "SubGroup", x => x.Description },
            };

            string filterBy = Session.MobileSystemOptions?.FilterKeyword;

            // With no keyword configured, or in a corporate session, the same list is returned in
            // its original order.
            if (string.IsNullOrEmpty(filterBy) || Session.IsCorporate)
                return items;

            // The keyword picks the sort key, and Parent and InspRecId selectors are passed along
            // to SortingHelper.
            return SortingHelper.SortByProperty(
                items,
                sortingRules,
                filterBy,
                x => x.Parent,
                x => x.InspRecId
            );
        }

    }

    /// <summary>
    /// Wraps an action so it can be passed around as an IControllerPostBack and run later.
    /// </summary>
    public class ServiceDueWarningAllocationPostBack : IControllerPostBack
    {
        private readonly Action postback;

        public ServiceDueWarningAllocationPostBack(Action postback)
        {
            // Not null-checked; a null action throws only when DoPostBack is called.
            this.postback = postback;
        }

        public void DoPostBack()
        {
            this.postback();
        }
    }
}
