/*
 * Runs hire allocation for a contract and keeps a background refresh worker out of the shared
 * allocation state while that state is being changed. BuildProcessWorkers creates the worker with
 * delegates that fetch new allocations from the web service, rebuild summary items and raise
 * messages or state-change events on this controller. Allocating, auto-allocating, loading items
 * and adding new items all follow the same order: stop the worker, change State inside itemLock,
 * then restart the worker with that same lock. Contract search and filter changes only stop and
 * restart the worker around the base call.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Utilities;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.Packages;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Loader;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Hire
{
    public class HireAllocationController : HireAllocationGroupController, IAllocationController, IAllocationItemsController, IAllocationAddNewItemsController, IAllocationTaskFragmentController
    {
        /// <summary>
        /// Assigned only in BuildProcessWorkers, and every stop or start call goes through it.
        /// </summary>
        private AllocationRefreshWorker refreshWorker;
        public HireAllocationController(IAppServices session, IAllocationHelper allocationHelper, IHireAllocationTextManager hireAllocationTextManager, List<string> childContracts, string bay, PackageGroupHandlerFactory packageGroupHandlerFactory) : base(session, allocationHelper, hireAllocationTextManager, childContracts, bay, packageGroupHandlerFactory)
        {
        }

        public override void Reset()
        {
            // Runs before base.Reset, so it uses the contract number State holds at that point.
            allocationHelper.RemoveMobilePicker(State.ContNo);
            base.Reset();
        }

        public override void AutoAllocate(StockItem item)
        {
            // Stopped first so the worker cannot touch State while auto-allocation runs; on
            // restart it gets the same lock and this controller.
            refreshWorker.StopRefreshThread();
            lock (itemLock)
            {
                allocationBuilder.AutoAllocate(State, item, ProdGrpSearch, bay);
            }
            refreshWorker.StartRefreshThread(itemLock, this);
        }

        public override bool Allocate(ContractPrepListItem group, StockItem item, double quantity, bool overrideShortage, bool overrideServiceDue = false, string servicesOverridden = "")
        {
            StopRefreshThread();
            bool isAllocationFinished;

            lock (itemLock)
            {
                // Summary items are rebuilt and the item-updated event is raised only when
                // Allocate returns true. Both happen inside the lock, so the summary matches the
                // state just changed.
                isAllocationFinished = allocationBuilder.Allocate(State, group, item, quantity, overrideShortage, bay, overrideServiceDue, servicesOverridden);
                if (isAllocationFinished)
                {
                    itemsLoader.RefreshSummaryItems(State);
                    RaiseItemUpdated(group);
                }
            }
            StartRefreshThread();
            return isAllocationFinished;
        }

        public void CancelAddedItem(AddedItem item)
        {
            lock (itemLock)
            {
                // Only the in-memory list changes here; nothing is deleted from the local database
                // or sent to the web service.
                State.AddedItems.Remove(item);
                RaiseStateChanged();
            }
        }

        public void StartRefreshThread()
        {
            refreshWorker.StartRefreshThread(itemLock, this);
        }

        public void StopRefreshThread()
        {
            refreshWorker.StopRefreshThread();
        }

        public void AddNewItems(List<AddedItem> newItems)
        {
            // An empty list returns before the worker is stopped. A null list throws from Any().
            if (!newItems.Any())
            {
                return;
            }
            StopRefreshThread();
            lock (itemLock)
            {
                foreach (var addedItem in newItems)
                {
                    // Each item gets a placeholder record id for the current product type before
                    // it is committed or saved.
                    addedItem.InspRecId = Support.GetDummyRecId(Session.AppSettings.ProductType);
                    // With live allocations on, each item is committed straight away for this bay;
                    // otherwise it is only saved locally.
                    if (Session.MobileSystemOptions.LiveAllocations)
                    {
                        allocationHelper.CommitAddItem(State.Contract, addedItem, bay);
                    }
                    Session.DBApp.Save(addedItem);
                    State.AddedItems.Add(addedItem);
                }
                // State is saved and one state-changed event is raised for the whole batch, not
                // once per item.
                SaveState();
                RaiseStateChanged();
            }
            StartRefreshThread();
        }

        protected override void BuildProcessWorkers()
        {
            base.BuildProcessWorkers();
            // The refresh delegate captures this separate loader instance rather than the
            // itemsLoader field.
            var itemsLoaderTemp = new AllocationItemsLoader(allocationHelper, Session, textManager);
            // The GetNewItems and RefreshSummaryItems lambdas read State when the worker calls
            // them, so they use the contract number and push message id current at that time.
            var @delegates = new AllocationRefreshWorker.Delegates
            {
                RaiseShowMessage = RaiseShowMessage,
                RaiseStateChanged = RaiseStateChanged,
                RaiseRequestContractReload = delegate ()
                {
                    // A contract reload request is only surfaced to the user as a warning message.
                    RaiseShowMessage(ShowMessageEventArgsBase.MessageType.Warning, textManager.GetContractRefreshTitle(), textManager.GetContractRefreshMessage());
                },
                GetNewItems = () => allocationHelper.GetNewAllocationsFromWebService(State.ContNo, childContracts, false, State.PushMessageRecId),
                RefreshSummaryItems = () => itemsLoaderTemp.RefreshSummaryItems(State)
            };
            refreshWorker = new AllocationRefreshWorker(Session, @delegates);
        }

        protected override void LoadAllocationItems()
        {
            StopRefreshThread();
            lock (itemLock)
            {
                itemsLoader.GetAllocationItems(State, childContracts);
            }
            StartRefreshThread();
        }

        public override bool SearchForContract(string contNo)
        {
            StopRefreshThread();
            // The worker stays stopped while the base search swaps contracts, and it is restarted
            // whatever the result.
            bool result = base.SearchForContract(contNo);
            StartRefreshThread();
            return result;
        }

        public override void SetFilter()
        {
            StopRefreshThread();
            base.SetFilter();
            StartRefreshThread();
        }
    }
}
