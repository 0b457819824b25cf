/*
 * Runs a background polling loop that keeps the controller's allocation list in step with the
 * items returned by the GetNewItems delegate. The loop runs only in office sessions, and only
 * while live allocations are enabled or an item-removal transaction has been created. Each pass
 * first sleeps, then takes the caller-supplied lock and, when online and in the Allocate form
 * state, merges the returned items into the list. The merge keeps the existing local objects and
 * updates their quantities, inserts new items at their server index and drops local items that are
 * no longer returned. After any change it refreshes the summaries, raises state-changed and
 * flushes the list to the local database. Without live allocations the loop stops itself once no
 * listed item has a pending book-in or book-out, and any exception ends the loop and is shown as a
 * warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Utilities;
using static elsaRa.Mobile.CommonData.Enums.ContItemEnums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;
using ParameterType = elsaRa.Mobile.CommonData.Enums.ParameterType;


namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers
{
    public class LoadingRefreshWorker
    {
        #region Delegates

        /// <summary>
        /// Callbacks supplied by the owner; GetNewItems provides the current list on each pass, and
        /// an empty list clears the local list rather than being ignored.
        /// </summary>
        public class Delegates
        {
            public Action<ShowMessageEventArgsBase.MessageType, string, string> RaiseShowMessage { get; set; }
            public Action RaiseStateChanged { get; set; }
            public Action RaiseRequestContractReload { get; set; }
            public Func<List<ContractPrepListItem>> GetNewItems { get; set; }
            public Action RefreshSummaryItems { get; set; }
        }

        #endregion Delegates

        #region Fields

        private readonly IAppServices session;
        private readonly Delegates delegates;

        private readonly bool liveAllocations;
        /// <summary>
        /// Set once the contract reload request has been raised, so that request is made at most
        /// once for the life of this worker.
        /// </summary>
        private bool contractReLoadShown;

        /// <summary>
        /// Sleep interval in milliseconds for live allocations; the constructor replaces it only
        /// with a positive configured rate.
        /// </summary>
        private readonly int liveAllocationRefreshRate = 2000;

        /// <summary>
        /// Only one refresh thread is tracked; StartRefreshThread stops any previous one before
        /// replacing this reference.
        /// </summary>
        private StoppableThread refreshThread;

        #endregion Fields

        #region Constructors & Destructors

        /// <summary>
        /// Reads the live-allocation flag and rate once here, so later option changes do not alter
        /// liveAllocations, although PauseThread reads the LiveAllocations option afresh on every
        /// pass.
        /// </summary>
        public LoadingRefreshWorker(IAppServices session, Delegates delegates)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));

            this.delegates = delegates;

            liveAllocations = session.MobileSystemOptions.LiveAllocations;

            // A configured rate of zero or below keeps the 2000 ms default.
            if (session.MobileSystemOptions.LiveAllocationRefreshRate > 0)
                liveAllocationRefreshRate = session.MobileSystemOptions.LiveAllocationRefreshRate;
        }

        #endregion Constructors & Destructors

        #region Methods

        /// <summary>
        /// Does nothing outside office sessions, or when live allocations are off and no removal
        /// transaction has been created.
        /// </summary>
        public void StartRefreshThread(object itemLock, HireLoadingController controller)
        {
            if (session.IsOffice)
            {
                if (liveAllocations || controller.State.ItemRemovalTranCreated)
                {
                    // Stops the old loop before replacing the reference, so the old thread is not
                    // left running untracked against the same controller.
                    StopRefreshThread();
                    refreshThread = new StoppableThread(a => ManageRefreshProcess(itemLock, controller, a));
                    refreshThread.Start();
                }
            }
        }

        public void StopRefreshThread()
        {
            refreshThread?.Stop();
        }

        /// <summary>
        /// The pause comes before the first refresh, so the first merge happens one interval after
        /// the thread starts rather than immediately.
        /// </summary>
        private void ManageRefreshProcess(object itemLock, HireLoadingController controller, Func<bool> stopRequested)
        {
            try
            {
                while (!stopRequested())
                {
                    PauseThread(controller);

                    // Checks again after sleeping, so a stop requested during the wait does not
                    // trigger one more refresh.
                    if (stopRequested())
                        break;

                    // Holding the caller's lock keeps this merge from running at the same time as
                    // other code that locks the same object around the list items.
                    lock (itemLock)
                        if (session.Online && controller.State.State == HireAllocationState.FormState.Allocate)
                        {
                            ExecuteRefresh(controller);
                        }
                }
            }
            catch (System.Net.WebException ex)
            {
                HandleError(ex);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Reports the exception message with its stack trace as a warning; the loop has already
        /// ended by the time this runs.
        /// </summary>
        private void HandleError(Exception ex)
        {
            var message = "Exception in RefreshWorker";
            var detail = $"{ex.Message}\r\n{ex.StackTrace}";

            delegates.RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, message, detail);
        }

        /// <summary>
        /// Example: if the server returns items, they are merged; if it returns none while 3 local
        /// items exist, those are cleared; if both are empty, nothing is refreshed or flushed. The
        /// removal stop check runs in every case.
        /// </summary>
        private void ExecuteRefresh(HireLoadingController controller)
        {
            var serverAllocationItems = delegates.GetNewItems();

            var updateMade = false;

            if (serverAllocationItems.Any())
            {
                UpdateStateItems(controller, serverAllocationItems);
                updateMade = true;
            }
            else if (controller.State.ListItems.Any())
            {
                controller.State.ListItems.Clear();
                updateMade = true;
            }

            if (updateMade)
                ProcessGroupsAmended(controller);

            StopItemRemoveRefresh(controller);
        }

        /// <summary>
        /// Merges into a copy of the list, but the item objects are shared, so quantity updates
        /// reach the live items before the list itself is replaced at the end.
        /// </summary>
        private void UpdateStateItems(HireLoadingController controller, List<ContractPrepListItem> serverAllocationGroups)
        {
            var localAllocationGroups = new List<ContractPrepListItem>();

            localAllocationGroups.AddRange(controller.State.ListItems);

            var processedList = ProcessNewAllocationItems(serverAllocationGroups, localAllocationGroups);

            // In corporate sessions with the hide option set, fully processed items are left out
            // of the new list.
            if (controller.State.HideAllocatedItems && session.IsCorporate)
                processedList.RemoveAll(a => a.FullyProcessed);

            if (!contractReLoadShown)
            {
                // Example: 5 processed locally against a server total of 3 means the server
                // quantity dropped below local progress, so a contract reload is requested.
                if (processedList.Any(a => a.LocalProcessedQuantity > a.TotalQuantityToProcess))
                {
                    contractReLoadShown = true;
                    delegates.RaiseRequestContractReload();
                }
            }

            controller.State.ListItems = processedList;
        }

        /// <summary>
        /// Summaries are refreshed before state-changed is raised, so listeners see updated totals,
        /// and the list is persisted afterwards.
        /// </summary>
        private void ProcessGroupsAmended(HireLoadingController controller)
        {
            delegates.RefreshSummaryItems();

            delegates.RaiseStateChanged();

            session.DBApp.Flush(controller.State.ListItems);
        }

        /// <summary>
        /// An empty list counts as all removals completed, so without live allocations the thread
        /// stops after the first pass that leaves no items.
        /// </summary>
        private void StopItemRemoveRefresh(HireLoadingController controller)
        {
            var removalsCompleted = AllRemovalsCompleted(controller);

            //if Removals aren't being displayed live disable refreshing again
            if (!liveAllocations)
                if (removalsCompleted)
                {
                    controller.State.ItemRemovalTranCreated = false;
                    StopRefreshThread();
                }
        }

        private bool AllRemovalsCompleted(HireLoadingController controller)
        {
            return
                !controller.State.ListItems.Any(
                    a => IsBookinTransactionInProgress(a) || IsBookoutTransactionInProgress(a));
        }

        /// <summary>
        /// Flags are reset first, so only items matched or added by ProcessServerAllocationItems
        /// survive the removal pass.
        /// </summary>
        private List<ContractPrepListItem> ProcessNewAllocationItems(IList<ContractPrepListItem> serverAllocationItems, IList<ContractPrepListItem> localAllocationGroups)
        {
            foreach (var localAllocationItem in localAllocationGroups)
                localAllocationItem.ProcessedByRefreshWorker = false;

            ProcessServerAllocationItems(serverAllocationItems, localAllocationGroups);

            // Walks backwards so that removing an item does not shift the positions of items still
            // to be visited.
            for (var index = localAllocationGroups.Count - 1; index >= 0; index--)
            {
                var groupInStoredSorted = localAllocationGroups[index];

                if (!groupInStoredSorted.ProcessedByRefreshWorker)
                {
                    // The stored selection is only consulted for an item that is about to be
                    // removed.
                    var selectedGroup = session.DBApp.GetTable<SelectedGroup>().FirstOrDefault();

                    if (selectedGroup?.SelectedGroupRecid != null)
                    {
                        var groupItem = localAllocationGroups.Where(a => a.InspRecId == selectedGroup.SelectedGroupRecid).FirstOrDefault();

                        if (groupItem != null)
                        {
                            // The selection moves only when the removed item is the selected
                            // group, the stored next-selected record names it as the old group,
                            // and the next group is still in the list.
                            if (groupItem == groupInStoredSorted)
                            {
                                var nextSelected = session.DBApp.GetTable<NextSelectedGroup>().FirstOrDefault();

                                if (nextSelected?.NextSelectedGroupRecid != null)
                                {
                                    if (nextSelected?.OldGroupRecid == groupInStoredSorted.InspRecId)
                                    {
                                        var nextSelectedSetting = localAllocationGroups.Where(a => a.InspRecId == nextSelected.NextSelectedGroupRecid).FirstOrDefault();

                                        if (nextSelectedSetting != null)
                                            session.DBApp.FlushSingle(new SelectedGroup()
                                            {
                                                SelectedGroupRecid = nextSelectedSetting.InspRecId
                                            });
                                    }
                                }
                            }
                        }
                    }

                    localAllocationGroups.Remove(groupInStoredSorted);
                }
            }

            IEnumerable<ContractPrepListItem> listItems;

            // Office sessions order by RowOrder, which is the server index set during the merge;
            // other sessions keep the merged order.
            if (session.IsOffice)
            {
                listItems = localAllocationGroups.OrderBy(a => a.RowOrder);
            }
            else
            {
                listItems = localAllocationGroups;
            }

            var returnList = listItems.ToList();

            // Called on the final list after ordering and removal.
            ContractPrepListItem.SetItemRelations(returnList);

            return returnList;
        }

        /// <summary>
        /// Matches each server item to a local item by InspRecId, then copies the server's Parent
        /// and index onto the matched or newly added item.
        /// </summary>
        private void ProcessServerAllocationItems(IList<ContractPrepListItem> serverAllocationItems,
            IList<ContractPrepListItem> localAllocationGroups)
        {
            foreach (var serverAllocationItem in serverAllocationItems)
            {
                var thisLocal = localAllocationGroups.FirstOrDefault(x => x.InspRecId == serverAllocationItem.InspRecId);

                if (thisLocal == null)
                {
                    // A new item is added in corporate sessions, or in other sessions only when
                    // its LiveAllocHide value is DoNotHide; otherwise it is skipped.
                    if (session.IsCorporate || serverAllocationItem.LiveAllocHide == LiveAllocHideEnum.DoNotHide)
                    {
                        var index = serverAllocationItems.IndexOf(serverAllocationItem);

                        serverAllocationItem.ProcessedByRefreshWorker = true;

                        // Example: with server index 5 and 3 local items the item is appended;
                        // with index 2 it is inserted before the current third item, and an index
                        // equal to the count also lands at the end.
                        if (index > localAllocationGroups.Count)
                            localAllocationGroups.Add(serverAllocationItem);
                        else
                            localAllocationGroups.Insert(index, serverAllocationItem);

                        thisLocal = serverAllocationItem;

                    }
                }
                else
                {
                    // The existing local object is kept and only its quantities are updated;
                    // corporate sessions take the dummy record id for the session's product type,
                    // and other sessions use the MobileSales one.
                    thisLocal.SetQuantities(
                        serverQty: serverAllocationItem.TotalQuantityToProcess,
                        serverQtyPicked: serverAllocationItem.ServerQuantityPicked,
                        newRecid: session.IsCorporate
                            ? Support.GetDummyRecId(session.AppSettings.ProductType)
                            : Support.GetDummyRecId(CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.MobileSales),
                        livealloc: liveAllocations);

                    thisLocal.ProcessedByRefreshWorker = true;
                }

                // Null here only for a new item that was skipped, which then gets no Parent or
                // RowOrder.
                if (thisLocal != null)
                {
                    thisLocal.Parent = serverAllocationItem.Parent;
                    thisLocal.RowOrder = serverAllocationItems.IndexOf(serverAllocationItem);
                }
            }
        }

        /// <summary>
        /// Sleeps for the configured rate with live allocations, 2500 ms while only a removal
        /// transaction is active, and not at all otherwise.
        /// </summary>
        private void PauseThread(HireLoadingController controller)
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

        /// <summary>
        /// Looks for a pending transaction keyed by the item's InspRecId as the contract item
        /// record id.
        /// </summary>
        private bool IsBookinTransactionInProgress(ContractPrepListItem a)
        {
            return session.IsTransactionPending(TransactionType.ContractBookIn, ParameterType.ContractItemRecID, a.InspRecId);
        }

        private bool IsBookoutTransactionInProgress(ContractPrepListItem a)
        {
            return session.IsTransactionPending(TransactionType.ContractBookOut, ParameterType.ContractItemRecID, a.InspRecId);
        }

        #endregion Methods
    }
}
