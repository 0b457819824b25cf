/*
 * Handles depot transfer allocation in "live" mode. Each new allocation is sent to the server
 * straight away, and it is added to local state only if the server accepts it. A background worker
 * polls the server for the same transfer and merges its groups, plus all-items on corporate, into
 * the local state. Methods called from the form and the worker share refreshItemLock, so a merge
 * and a local add never run at the same time. StartRefreshThread begins polling, and
 * StopRefreshThread ends it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Utilities;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation
{
    public class AllocationControllerLive : AllocationControllerBase
    {
        /// <summary>
        /// Poll interval in milliseconds, passed to Thread.Sleep. A configured value of zero or
        /// less falls back to 2000: an option of 0 gives 2000, and 500 gives 500.
        /// </summary>
        private readonly int refreshRate;
        /// <summary>
        /// Null until StartRefreshThread runs, so StopRefreshThread uses the null-conditional call
        /// and is harmless if polling never started.
        /// </summary>
        private StoppableThread refreshThread;
        public AllocationControllerLive(IAppServices activitySession, IServiceDueHelper serviceDueHelper) : base(activitySession, serviceDueHelper)
        {
            refreshRate = session.MobileSystemOptions.LiveDepotTransferRefreshRate > 0 ? session.MobileSystemOptions.LiveDepotTransferRefreshRate : 2000;
        }

        /// <summary>
        /// Allocations were already sent one at a time by CommitAllocation, so only AddedItems
        /// still need committing here. The lock stops a poll from rewriting State while the commit
        /// and Reset run.
        /// </summary>
        public override void CommitAllocations()
        {
            lock (refreshItemLock)
            {
                if (State.DepotTransfer.AddedItems != null)
                {
                    foreach (DepotTransferItem newDepotTransferItem in State.DepotTransfer.AddedItems)
                    {
                        CommitAddedItem(newDepotTransferItem);
                    }
                }
                if (session.MobileSystemOptions.DepotTransferSignatures && session.IsCorporate) CreateMobileAction();
                Reset();
            }
        }

        /// <summary>
        /// The server is asked first. Only when it reports success is the item added to the group,
        /// marked locally, saved and announced. Offline or on failure, local state is left
        /// untouched and no event is raised.
        /// </summary>
        public override void HandleNewAllocationItem(string groupRecId, string newItemJSON)
        {
            lock (refreshItemLock)
            {
                var depotTransferGroup = State.DepotTransfer.DepotTransferGroups.Where(a => a.RecId == groupRecId).FirstOrDefault();
                DepotTransferItem newDepotTransferItem = DeserializeDepotTransferItem(newItemJSON);
                bool allocated = CommitAllocation(newDepotTransferItem);
                if (allocated)
                {
                    AddNewAllocationItemToGroup(depotTransferGroup, newDepotTransferItem);
                    CommitAllocationLocally(newDepotTransferItem);
                    SaveState();
                    RaiseFormStateChanged();
                }
            }
        }

        /// <summary>
        /// Sends one allocation as a server transaction and returns the result's Success flag.
        /// Office sessions send dtiStatus 0 and stkOverride 0. Other sessions send dtiStatus 1 and
        /// the CanOverride value. Quantity is nullable, and .Value throws if it is unset.
        /// </summary>
        public override bool CommitAllocation(DepotTransferItem itemToAllocate)
        {
            var stkOverride = CanOverride();
            if (session.Online)
            {
                AllocateDepotTransferItemParameters param = new AllocateDepotTransferItemParameters()
                {
                    Depot = session.Depot,
                    GroupRecId = itemToAllocate.RecIdOfItemAllocatedFrom,
                    ItemNo = itemToAllocate.ItemNo,
                    NewRecId = itemToAllocate.RecId,
                    Quantity = itemToAllocate.Quantity.Value,
                    Username = session.Userlicence.Username,
                    TransNo = itemToAllocate.TransNo,
                    StartDate = State.DepotTransfer.DepartureDate,
                    dtiStatus = session.IsOffice ? 0 : 1,
                    stkOverride = session.IsOffice ? 0 : stkOverride,
                    ServicesOverridden = itemToAllocate.ServicesOverridden
                };
                return (session.ExecuteTransaction(TransactionType.DepotTransferAllocateItem, param) as ElsaRaTranResultBase).Success;
            }
            // When offline, nothing is sent and false is returned, so callers skip every local
            // change.
            return false;
        }

        public override void StartRefreshThread()
        {
            // Each call builds a new thread object over RefreshWorker and replaces the stored one.
            refreshThread = new StoppableThread(RefreshWorker);
            refreshThread.Start();
        }

        public override void StopRefreshThread()
        {
            refreshThread?.Stop();
        }

        public override void AddNewAllocationFromAutoAllocation(DepotTransferItem depotTransferGroup, StockItemSearchResult item)
        {
            // Auto-allocation always starts at a quantity of one.
            var quantity = 1;
            // When ShowNonUniqueQuantityPicker returns true, no item is created here.
            if (ShowNonUniqueQuantityPicker(depotTransferGroup, item)) return;
            lock (refreshItemLock)
            {
                // The item gets a RecId from Support.GetDummyRecId and points back to its group
                // through RecIdOfItemAllocatedFrom. It then goes through the same server-first
                // sequence as HandleNewAllocationItem.
                DepotTransferItem newDepotTransferItem = new DepotTransferItem()
                {
                    ItemNo = item.ItemNo,
                    Quantity = quantity,
                    RecIdOfItemAllocatedFrom = depotTransferGroup.RecId,
                    Desc = item.Description,
                    TransNo = State.DepotTransfer.TransNo,
                    Type = session.IsOffice ? 0 : 0,
                    RecId = Support.GetDummyRecId(session.AppSettings.ProductType),
                    ServicesOverridden = item.ServicesOverridden
                };
                bool allocated = CommitAllocation(newDepotTransferItem);
                if (allocated)
                {
                    AddNewAllocationItemToGroup(depotTransferGroup, newDepotTransferItem);
                    CommitAllocationLocally(newDepotTransferItem);
                    SaveState();
                    RaiseFormStateChanged();
                }
            }
        }

        /// <summary>
        /// Loops until a stop is requested, sleeping for refreshRate before each poll. A poll that
        /// throws, or finds no transfer or a transfer with no groups, ends there, and the
        /// next poll follows after the wait.
        /// </summary>
        public void RefreshWorker(Func<bool> stopRequested)
        {
            while (!stopRequested())
            {
                try
                {
                    // Sleeping happens outside the lock, so form-side calls are not blocked during
                    // the wait. The first poll comes only after one full interval.
                    System.Threading.Thread.Sleep(refreshRate);
                    lock (refreshItemLock)
                    {
                        if (session.Online)
                        {
                            DepotTransfer depotTransfer = searchHelper.SearchByTransNoForAllocation(State.TransNo);
                            if (depotTransfer == null || depotTransfer.DepotTransferGroups == null) continue;
                            var liveGroups = depotTransfer.DepotTransferGroups;

                            // Mark and sweep: every local group is unmarked, groups the server
                            // returns are marked, and unmarked groups are removed. For example,
                            // local A and B with server A and C leaves A updated, C added and B
                            // removed.
                            for (int i = 0; i < State.DepotTransfer.DepotTransferGroups.Count; i++)
                            {
                                State.DepotTransfer.DepotTransferGroups[i].CheckedOnServer = false;
                            }

                            for (int i = 0; i < liveGroups.Count; i++)
                            {
                                var liveItem = liveGroups[i];
                                // Groups are matched by RecId, and the first local match is used.
                                var match = State.DepotTransfer.DepotTransferGroups.Where(x => x.RecId == liveItem.RecId).FirstOrDefault();
                                if (match != null)
                                {
                                    SetQuantity(match, liveItem);
                                    match.CheckedOnServer = true;
                                }
                                else
                                {
                                    // A group the server has but the device lacks is added as is.
                                    // It is marked so the sweep keeps it.
                                    liveItem.CheckedOnServer = true;
                                    State.DepotTransfer.DepotTransferGroups.Add(liveItem);
                                }
                            }
                            // The query is copied with ToList because removing items from the list
                            // while enumerating a live Where over it would break the enumeration.
                            var itemsToRemove = State.DepotTransfer.DepotTransferGroups.Where(x => x.CheckedOnServer == false).ToList();
                            for (int i = 0; i < itemsToRemove.Count; i++)
                            {
                                // On corporate, dropping any group flags LiveItemsAllocated.
                                if (session.IsCorporate) State.DepotTransfer.LiveItemsAllocated = true;
                                State.DepotTransfer.DepotTransferGroups.Remove(itemsToRemove[i]);
                            }

                            // The all-items list gets the same mark-and-sweep sync, but only on
                            // corporate and only when the server returned that list.
                            if (session.IsCorporate && depotTransfer.DepotTransferAllItems != null)
                            {
                                var liveAllItems = depotTransfer.DepotTransferAllItems;

                                for (int i = 0; i < State.DepotTransfer.DepotTransferAllItems.Count; i++)
                                {
                                    State.DepotTransfer.DepotTransferAllItems[i].CheckedOnServer = false;
                                }

                                for (int i = 0; i < liveAllItems.Count; i++)
                                {
                                    var liveItem = liveAllItems[i];
                                    var match = State.DepotTransfer.DepotTransferAllItems.Where(x => x.RecId == liveItem.RecId).FirstOrDefault();
                                    if (match != null)
                                    {
                                        SetQuantity(match, liveItem);
                                        match.CheckedOnServer = true;
                                    }
                                    else
                                    {
                                        liveItem.CheckedOnServer = true;
                                        State.DepotTransfer.DepotTransferAllItems.Add(liveItem);
                                    }
                                }
                                var itemsToRemove2 = State.DepotTransfer.DepotTransferAllItems.Where(x => x.CheckedOnServer == false).ToList();
                                for (int i = 0; i < itemsToRemove2.Count; i++)
                                {
                                    State.DepotTransfer.DepotTransferAllItems.Remove(itemsToRemove2[i]);
                                }
                            }

                            // Raised after every completed online poll, even when nothing changed.
                            RaiseFormStateChanged();
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The server quantity overwrites the local one, and the local QuantityAllocated is
        /// cleared. For example, a local item with QuantityAllocated 3 on corporate sets
        /// LiveItemsAllocated, then drops to 0 and takes the server's Quantity.
        /// </summary>
        private void SetQuantity(DepotTransferItem itemOnDevice, DepotTransferItem liveItem)
        {
            if (session.IsCorporate && itemOnDevice.QuantityAllocated > 0) State.DepotTransfer.LiveItemsAllocated = true;
            itemOnDevice.QuantityAllocated = 0;
            itemOnDevice.Quantity = liveItem.Quantity;
        }
    }
}
