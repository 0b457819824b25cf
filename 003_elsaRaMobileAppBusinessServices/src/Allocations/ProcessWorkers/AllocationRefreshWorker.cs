/*
 * Polls the server for allocation list changes on a background thread and merges them into the
 * hire allocation controller's state. StartRefreshThread launches a loop that sleeps, takes the
 * caller's item lock, and refreshes only while online and in the Allocate form state. Each refresh
 * pulls server items through the owner's GetNewItems callback and merges them into the local list.
 * The merge keeps existing local items by InspRecId and inserts or drops the rest. The owner is
 * notified through the callbacks and the list is flushed to the app database. Without live
 * allocations, the loop runs only until every pending item-removal transaction has cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Utilities;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;
using static elsaRa.Mobile.AppBusinessServices.EventArgClasses.ShowMessageEventArgsBase;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers
{
    /// <summary>
    /// Reads LiveAllocations once at construction, so the cached flag decides whether
    /// StartRefreshThread runs and whether the thread stops itself after removals.
    /// </summary>
    public class AllocationRefreshWorker
    {
        private readonly IAppServices session;
        private readonly Delegates delegates;
        private readonly bool liveAllocations;
        /// <summary>
        /// Set once the reload request has been raised, so each worker instance asks for a contract
        /// reload at most once however many refreshes see over-processed items.
        /// </summary>
        private bool contractReLoadShown;
        private StoppableThread refreshThread;
        /// <summary>
        /// Default poll interval of 2000 ms, replaced in the constructor by a positive configured
        /// rate. For example, a setting of 5000 gives 5000 ms, while 0 or a negative value keeps
        /// 2000.
        /// </summary>
        private readonly int liveAllocationRefreshRate = 2000;

        /// <summary>
        /// Callbacks supplied by the owner. They run on the refresh thread inside the item lock, so
        /// they must not block waiting for that lock on another thread.
        /// </summary>
        public class Delegates
        {
            public Action<MessageType, string, string> RaiseShowMessage { get; set; }
            public Action RaiseStateChanged { get; set; }
            public Action RaiseRequestContractReload { get; set; }
            public Func<List<ContractPrepListItem>> GetNewItems { get; set; }
            public Action RefreshSummaryItems { get; set; }
        }

        public AllocationRefreshWorker(IAppServices session, Delegates delegates)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            this.delegates = delegates;
            liveAllocations = session.MobileSystemOptions.LiveAllocations;
            if (session.MobileSystemOptions.LiveAllocationRefreshRate > 0)
                liveAllocationRefreshRate = session.MobileSystemOptions.LiveAllocationRefreshRate;
        }

        /// <summary>
        /// Starts polling only when live allocations are on or an item-removal transaction has been
        /// created. Any previous thread is stopped first, so one worker never drives two loops.
        /// </summary>
        public void StartRefreshThread(object itemLock, HireAllocationController controller)
        {
            if (!liveAllocations && !controller.State.ItemRemovalTranCreated)
                return;

            StopRefreshThread();
            refreshThread = new StoppableThread((stopRequested) => ManageRefreshProcess(itemLock, controller, stopRequested));
            refreshThread.Start();
        }

        public void StopRefreshThread()
        {
            refreshThread?.Stop();
        }

        /// <summary>
        /// The try wraps the whole loop, so the first exception of any kind ends polling for this
        /// thread after it is reported. The stop flag is checked again after the pause so that a
        /// stop requested during the sleep skips a further refresh.
        /// </summary>
        private void ManageRefreshProcess(object itemLock, HireAllocationController controller, Func<bool> stopRequested)
        {
            try
            {
                while (!stopRequested())
                {
                    PauseThread(controller);

                    if (stopRequested())
                        return;

                    // Holding itemLock for the whole refresh keeps other code that uses the same
                    // lock from touching ListItems while it is replaced and flushed.
                    lock (itemLock)
                    {
                        if (session.Online && controller.State.State == HireAllocationState.FormState.Allocate)
                        {
                            ExecuteRefresh(controller);
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                HandleError(ex);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Shows the message and stack trace as a warning through the owner's callback. Nothing is
        /// rethrown, so the thread then ends quietly.
        /// </summary>
        private void HandleError(Exception ex)
        {
            var title = "Exception in RefreshWorker";
            var message = $"{ex.Message}\r\n{ex.StackTrace}";
            delegates.RaiseShowMessage(MessageType.Warning, title, message);
        }

        /// <summary>
        /// An empty server result clears a non-empty local list. A non-empty result always counts
        /// as an amendment, even if nothing changed, so the summary, state event and flush run on
        /// every such poll. The removal check runs after every refresh whether or not anything was
        /// amended.
        /// </summary>
        private void ExecuteRefresh(HireAllocationController controller)
        {
            var serverAllocationGroups = delegates.GetNewItems();

            bool orderAmended = false;

            if (serverAllocationGroups.Any())
            {
                UpdateStateItems(controller, serverAllocationGroups);
                orderAmended = true;
            }
            else if (controller.State.ListItems.Any())
            {
                controller.State.ListItems.Clear();
                orderAmended = true;
            }
                        
            if (orderAmended)
                ProcessGroupsAmended(controller);
            StopItemRemoveRefresh(controller);
        }

        /// <summary>
        /// Merges into a new list holding the same item objects, so the flags and quantities set
        /// during the merge change the shared items. ListItems is swapped for the result only at
        /// the end.
        /// </summary>
        private void UpdateStateItems(HireAllocationController controller, List<ContractPrepListItem> serverAllocationGroups)
        {
            var localAllocationGroups = new List<ContractPrepListItem>();
            localAllocationGroups.AddRange(controller.State.ListItems);
            var newItems = ProcessNewAllocationItems(serverAllocationGroups, localAllocationGroups);

            // When corporate users hide allocated items, fully processed items are dropped from
            // the merged list before it is stored.
            if (controller.State.HideAllocatedItems && session.IsCorporate)
                newItems.RemoveAll(a => a.FullyProcessed);

            if (!contractReLoadShown)
            {
                if (newItems.Any(a => a.LocalProcessedQuantity > a.TotalQuantityToProcess))
                {
                    contractReLoadShown = true;
                    delegates.RaiseRequestContractReload();
                }
            }
            controller.State.ListItems = newItems;
        }

        private void ProcessGroupsAmended(HireAllocationController controller)
        {
            delegates.RefreshSummaryItems();
            delegates.RaiseStateChanged();

            session.DBApp.Flush(controller.State.ListItems);
        }

        /// <summary>
        /// Applies only without live allocations. Once no list item has a pending picked-decreased
        /// or cluster-removal transaction, the removal flag is cleared and the thread is asked to
        /// stop.
        /// </summary>
        private void StopItemRemoveRefresh(HireAllocationController controller)
        {
            var noMoreItemsToRemove = AllRemovalsCompleted(controller);
            if (!liveAllocations && noMoreItemsToRemove)
            {
                controller.State.ItemRemovalTranCreated = false;
                StopRefreshThread();
            }
        }
        private bool AllRemovalsCompleted(HireAllocationController controller)
        {
            return !controller.State.ListItems.Any(a => IsTransactionPendingForPickedDecreased(a) || IsTransactionPendingClusterRemoval(a));
        }

        /// <summary>
        /// Every local item is first marked unprocessed. The server pass marks each item it matches
        /// or inserts, and anything still unmarked afterwards is no longer on the server and is
        /// removed.
        /// </summary>
        private List<ContractPrepListItem> ProcessNewAllocationItems(IList<ContractPrepListItem> serverAllocationItems, IList<ContractPrepListItem> localAllocationGroups)
        {
            foreach (var item in localAllocationGroups)
            {
                item.ProcessedByRefreshWorker = false;
            }

            ProcessServerAllocationItems(serverAllocationItems, localAllocationGroups);

            // Walks backwards so that removing an item never shifts the index of an item not yet
            // visited.
            for (int i = localAllocationGroups.Count - 1; i >= 0; i--)
            {
                var item = localAllocationGroups[i];
                if (!item.ProcessedByRefreshWorker)
                {
                    var selectedGroupId = session.DBApp.GetTable<SelectedGroup>().FirstOrDefault();
                    if (selectedGroupId?.SelectedGroupRecid != null)
                    {
                        var selectedGroup = localAllocationGroups.Where(a => a.InspRecId == selectedGroupId.SelectedGroupRecid).FirstOrDefault();

                        if (selectedGroup != null)
                        {
                            // If the item being removed is the persisted selected group, the
                            // selection moves to the stored next group. This happens only when
                            // that record names this item as its old group and the next group is
                            // still in the list. Otherwise the stored selection is left as it is.
                            if (item == selectedGroup)
                            {
                                var nextGroupRecId = session.DBApp.GetTable<NextSelectedGroup>().FirstOrDefault();
                                if (nextGroupRecId?.NextSelectedGroupRecid != null)
                                {
                                    if (nextGroupRecId?.OldGroupRecid == item.InspRecId)
                                    {
                                        var nextSelectedGroup = localAllocationGroups.Where(a => a.InspRecId == nextGroupRecId.NextSelectedGroupRecid).FirstOrDefault();
                                        if (nextSelectedGroup != null)
                                        {
                                            session.DBApp.FlushSingle(new SelectedGroup { SelectedGroupRecid = nextSelectedGroup.InspRecId });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    localAllocationGroups.Remove(item);
                }
            }

            // Office sessions reorder by the RowOrder set during the merge. Other sessions keep
            // the list order built by the inserts.
            IEnumerable<ContractPrepListItem> orderedItems = session.IsOffice ? localAllocationGroups.OrderBy(a => a.RowOrder) : localAllocationGroups;
            var fixedGroups = orderedItems.ToList();
            ContractPrepListItem.SetItemRelations(fixedGroups);
            return fixedGroups;
        }

        /// <summary>
        /// Matches each server item to a local one by InspRecId. A match takes the server
        /// quantities. An unmatched item is inserted only for corporate sessions or when it is
        /// flagged Show. Hidden new items are skipped and are neither added nor given a row order.
        /// </summary>
        private void ProcessServerAllocationItems(IList<ContractPrepListItem> serverAllocationItems, IList<ContractPrepListItem> localAllocationGroups)
        {
            foreach (var serverAllocationItem in serverAllocationItems)
            {
                var localAllocationItem = localAllocationGroups.FirstOrDefault(x => x.InspRecId == serverAllocationItem.InspRecId);

                if (localAllocationItem == null)
                {
                    if (session.IsCorporate || serverAllocationItem.LiveAllocHide == ContItemEnums.LiveAllocHideEnum.Show)
                    {
                        int index = serverAllocationItems.IndexOf(serverAllocationItem);
                        serverAllocationItem.ProcessedByRefreshWorker = true;
                        // Inserts at the item's server position when the local list is long
                        // enough. Otherwise it appends. For example, with 2 local items, a new
                        // server item at index 4 is appended, and one at index 1 is inserted at
                        // position 1.
                        if (index > localAllocationGroups.Count)
                            localAllocationGroups.Add(serverAllocationItem);
                        else
                            localAllocationGroups.Insert(index, serverAllocationItem);
                        localAllocationItem = serverAllocationItem;
                    }
                }
                else
                {
                    localAllocationItem.SetQuantities(serverAllocationItem.TotalQuantityToProcess, serverAllocationItem.ServerQuantityPicked, session.IsCorporate ? Support.GetDummyRecId(MobileOptions.ElsaRaProductVersionEnum.Corporate) : Support.GetDummyRecId(session.AppSettings.ProductType), liveAllocations);
                    localAllocationItem.ProcessedByRefreshWorker = true;
                }

                if (localAllocationItem != null)
                {
                    localAllocationItem.Parent = serverAllocationItem.Parent;
                    localAllocationItem.RowOrder = serverAllocationItems.IndexOf(serverAllocationItem);
                }
            }
        }

        /// <summary>
        /// Sleeps the configured rate in live mode or a fixed 2500 ms while a removal transaction
        /// is pending. Otherwise there is no pause.
        /// </summary>
        private void PauseThread(HireAllocationController controller)
        {
            if (session.MobileSystemOptions.LiveAllocations)
            {
                Thread.Sleep(liveAllocationRefreshRate);
            }
            else if (controller.State.ItemRemovalTranCreated)
            {
                Thread.Sleep(2500);
            }
        }

        private bool IsTransactionPendingForPickedDecreased(ContractPrepListItem a)
        {
            return session.IsTransactionPending(CommonData.Enums.TransactionType.HireAllocationPickedDecreased, CommonData.Enums.ParameterType.ContractPrepListItemRecId, a.InspRecId);
        }

        private bool IsTransactionPendingClusterRemoval(ContractPrepListItem a)
        {
            return session.IsTransactionPending(CommonData.Enums.TransactionType.HireAllocationClusterRemoval, CommonData.Enums.ParameterType.ContractPrepListItemRecId, a.InspRecId);
        }
    }
}
