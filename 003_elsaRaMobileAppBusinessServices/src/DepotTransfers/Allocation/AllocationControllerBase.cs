using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation
{
    /// <summary>
    /// Allocating stock to a depot transfer: the transfer's group lines receive the items
    /// allocated from them, and items can also be added to the transfer outside any group. The
    /// live and standard controllers differ in when an allocation reaches the server.
    /// </summary>
    public abstract class AllocationControllerBase : ISignatureController<DepotTransferAllocationControllerState>
    {
        protected readonly IAppServices session;
        protected readonly IServiceDueHelper serviceDueHelper;
        protected readonly DepotTransferAllocationSearchHelperBase searchHelper;

        /// <summary>
        /// Held while the groups are changed, so the live refresh worker and the screen do not
        /// rewrite them at the same time.
        /// </summary>
        protected readonly object refreshItemLock = new object();

        /// <summary>
        /// Set while an automatic allocation the user let past a stock shortage is committed.
        /// </summary>
        private bool stockCheckOverridden;

        public event EventHandler FormStateChanged;

        /// <summary>
        /// Raised with the outcome of each automatic allocation.
        /// </summary>
        public event EventHandler<AutoAllocationValidationEventArgs> AutoAllocationValidation;

        /// <summary>
        /// Raised instead of allocating when the item is not unique: the screen asks for the
        /// quantity and hands the item back through HandleNewAllocationItem.
        /// </summary>
        public event EventHandler<AutoAllocationValidationEventArgs> NonUniqueQuantityRequired;

        public DepotTransferAllocationControllerState State { get; set; }

        protected AllocationControllerBase(IAppServices activitySession, IServiceDueHelper serviceDueHelper)
        {
            session = activitySession ?? throw new ArgumentNullException(nameof(activitySession));
            this.serviceDueHelper = serviceDueHelper;
            searchHelper = new DepotTransferAllocationSearchHelperBase(session);
            State = new DepotTransferAllocationControllerState();
        }

        public abstract void CommitAllocations();

        public abstract void HandleNewAllocationItem(string groupRecId, string newItemJSON);

        public abstract void StartRefreshThread();

        public abstract void StopRefreshThread();

        public abstract void AddNewAllocationFromAutoAllocation(DepotTransferItem depotTransferGroup, StockItemSearchResult item);

        public abstract bool CommitAllocation(DepotTransferItem itemToAllocate);

        public void GetDepotTransfer(string transNo)
        {
            lock (refreshItemLock)
            {
                State.DepotTransfer = searchHelper.SearchByTransNoForAllocation(transNo);
                if (State.DepotTransfer != null)
                {
                    State.DepotTransfer.AddedItems = State.DepotTransfer.AddedItems ?? new List<DepotTransferItem>();
                    State.DepotTransfer.DepotTransferGroups = State.DepotTransfer.DepotTransferGroups ?? new List<DepotTransferItem>();
                }
                State.DepotTransferLoaded = State.DepotTransfer != null;
                State.TransNo = transNo;
            }
            RaiseFormStateChanged();
        }

        public void GetState()
        {
            State = session.DBApp.LoadSingle<DepotTransferAllocationControllerState>() ?? new DepotTransferAllocationControllerState();
        }

        public void RaiseFormStateChanged()
        {
            FormStateChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Saves the state row, then a working copy of the transfer and its lines under the
        /// state's key; the cached rows without a key are left as they are.
        /// </summary>
        public void SaveState()
        {
            if (State.DepotTransfer == null)
            {
                return;
            }

            session.DBApp.FlushSingle(State);
            var stateKey = State.Key;
            State.DepotTransfer.StateKey = stateKey;
            searchHelper.DeleteDepotTransferByStateKey(stateKey);
            session.DBData.DeleteByFilter<DepotTransferItem>(a => a.StateKey == stateKey);
            session.DBData.Insert(State.DepotTransfer);

            foreach (var item in WorkingItems())
            {
                item.StateKey = stateKey;
                session.DBData.Insert(item);
            }
        }

        /// <summary>
        /// Restores the working copy saved under the state's key; without one the transfer is
        /// searched again by its number.
        /// </summary>
        public void ReloadDataFromLocalDatabase(string transNo)
        {
            var stateKey = State.Key;
            var depotTransfer = session.DBData.GetTable<DepotTransfer>().Where(d => d.StateKey == stateKey).FirstOrDefault();
            if (depotTransfer == null)
            {
                GetDepotTransfer(transNo);
                return;
            }

            var items = session.DBData.GetTable<DepotTransferItem>().Where(d => d.StateKey == stateKey).ToList();
            // Added items carry the NewItem flag; allocations name the group they came from.
            depotTransfer.AddedItems = items.Where(a => a.NewItem).ToList();
            var allocations = items.Where(a => !a.NewItem && !string.IsNullOrEmpty(a.RecIdOfItemAllocatedFrom)).ToList();
            depotTransfer.DepotTransferGroups = items.Where(a => !a.NewItem && string.IsNullOrEmpty(a.RecIdOfItemAllocatedFrom)).ToList();
            foreach (var group in depotTransfer.DepotTransferGroups)
            {
                group.NewDepotTransferItems = allocations.Where(a => a.RecIdOfItemAllocatedFrom == group.RecId).ToList();
            }

            if (session.IsCorporate)
            {
                depotTransfer.DepotTransferAllItems = depotTransfer.DepotTransferGroups.ToList();
            }

            State.DepotTransfer = depotTransfer;
            State.DepotTransferLoaded = true;
            RaiseFormStateChanged();
        }

        public void Reset()
        {
            if (State.DepotTransfer != null)
            {
                var stateKey = State.Key;
                searchHelper.DeleteDepotTransferByStateKey(stateKey);
                session.DBData.DeleteByFilter<DepotTransferItem>(a => a.StateKey == stateKey);
            }
            session.DBApp.Delete(State);
            State = new DepotTransferAllocationControllerState();
        }

        public string GetSignatureText()
        {
            return string.Empty;
        }

        /// <summary>
        /// An item added to the transfer itself rather than allocated from a group line. It is
        /// committed with the others in CommitAllocations.
        /// </summary>
        public void HandleNewItem(string newItemJSON)
        {
            var newItem = DeserializeDepotTransferItem(newItemJSON);
            lock (refreshItemLock)
            {
                newItem.NewItem = true;
                newItem.TransNo = newItem.TransNo ?? State.DepotTransfer.TransNo;
                if (string.IsNullOrEmpty(newItem.RecId))
                {
                    newItem.RecId = Support.GetDummyRecId(session.AppSettings.ProductType);
                }
                State.DepotTransfer.AddedItems = State.DepotTransfer.AddedItems ?? new List<DepotTransferItem>();
                State.DepotTransfer.AddedItems.Add(newItem);
            }
            SaveState();
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Allocates a scanned item to the first group line of its sub group that still has
        /// quantity left. Stock and service checks are skipped when their override is set, so the
        /// screen can call again after the user accepts a warning.
        /// </summary>
        public void AutoAllocate(StockItemSearchResult item, bool overrideService, bool overrideStockCheck)
        {
            var group = State.DepotTransfer?.DepotTransferGroups?
                .FirstOrDefault(a => (a.ItemNo == item.SubGroup || a.ItemNo == item.ItemNo) && a.QuantityLeftToAllocate > 0);
            if (group == null)
            {
                RaiseAutoAllocationValidation(AutoAllocationResult.NoGroupForThisItem, item, null);
                return;
            }

            if (!overrideStockCheck)
            {
                var availability = new CheckStockHelper(session).CheckAvailability(item.ItemNo, 1 + GetPendingAllocations(item.ItemNo), State.DepotTransfer.DepartureDate,
                    DateTime.Now.AddYears(1), group.RecId, 1, session.IsOffice ? 0 : State.DepotTransfer.AllowDSServRep);
                if (availability == StockItemEnums.ItemAvailability.OKToOverride)
                {
                    RaiseAutoAllocationValidation(AutoAllocationResult.InsufficientStockCanOverride, item, group);
                    return;
                }
                if (availability != StockItemEnums.ItemAvailability.Available)
                {
                    RaiseAutoAllocationValidation(AutoAllocationResult.InsufficientStock, item, group);
                    return;
                }
            }

            if (!overrideService && AreAnyServicesDue(item))
            {
                RaiseAutoAllocationValidation(AutoAllocationResult.ServiceDue, item, group);
                return;
            }

            stockCheckOverridden = overrideStockCheck;
            try
            {
                AddNewAllocationFromAutoAllocation(group, item);
            }
            finally
            {
                stockCheckOverridden = false;
            }
            RaiseAutoAllocationValidation(AutoAllocationResult.Success, item, group);
        }

        protected DepotTransferItem DeserializeDepotTransferItem(string newItemJSON)
        {
            return JsonConvert.DeserializeObject<DepotTransferItem>(newItemJSON);
        }

        protected void AddNewAllocationItemToGroup(DepotTransferItem depotTransferGroup, DepotTransferItem newDepotTransferItem)
        {
            depotTransferGroup.NewDepotTransferItems = depotTransferGroup.NewDepotTransferItems ?? new List<DepotTransferItem>();
            depotTransferGroup.NewDepotTransferItems.Add(newDepotTransferItem);
            depotTransferGroup.QuantityAllocated += (double)(newDepotTransferItem.Quantity ?? 0);
        }

        /// <summary>
        /// Items that are not unique need a quantity from the user before they are allocated.
        /// </summary>
        protected bool ShowNonUniqueQuantityPicker(DepotTransferItem depotTransferGroup, StockItemSearchResult item)
        {
            if (item.Unique != 0)
            {
                return false;
            }
            NonUniqueQuantityRequired?.Invoke(this, new AutoAllocationValidationEventArgs(AutoAllocationResult.Success, item, depotTransferGroup));
            return true;
        }

        /// <summary>
        /// 1 when the allocation being committed was let past a stock shortage by the user, else 0.
        /// </summary>
        protected int CanOverride()
        {
            return stockCheckOverridden ? 1 : 0;
        }

        /// <summary>
        /// Queues an item added to the transfer outside the groups.
        /// </summary>
        protected void CommitAddedItem(DepotTransferItem itemToAdd)
        {
            var json = JsonConvert.SerializeObject(new AddDepotTransferItemParameters()
            {
                TransNo = itemToAdd.TransNo,
                Depot = session.Depot,
                ItemNo = itemToAdd.ItemNo,
                NewRecId = itemToAdd.RecId,
                Quantity = itemToAdd.Quantity ?? 0,
                Username = session.Userlicence.Username,
                StartDate = State.DepotTransfer.DepartureDate,
                RecID = State.DepotTransfer.RecId,
                stkOverride = session.IsOffice ? 0 : CanOverride(),
                dtiStatus = session.IsOffice ? 0 : 1,
                ServicesOverridden = itemToAdd.ServicesOverridden
            });
            var transaction = new Transaction(TransactionType.AddDepotTransferItem);
            transaction.Parameters.Add(ParameterType.StringData, json);
            session.SaveTransaction(transaction);
        }

        /// <summary>
        /// Records the customer's signature against the transfer.
        /// </summary>
        protected void CreateMobileAction()
        {
            var signatureRequirements = new SignatureActionHelper.DepotTransferSignatureDetails(State.CustomerSignature,
                State.DepotTransfer.RecId,
                State.CustomerName,
                State.SignatureNotes,
                DateTime.Now,
                DateTime.Now,
                State.DepotTransfer.TransNo);
            new SignatureActionHelper(session).SaveSignatureMobileAction(signatureRequirements);
        }

        /// <summary>
        /// Keeps the cache in step with an allocation: the item is stored as allocated from its
        /// group line, and that line's cached quantity goes down by the same amount.
        /// </summary>
        protected void CommitAllocationLocally(DepotTransferItem itemAllocated)
        {
            var group = session.DBData.GetTable<DepotTransferItem>()
                .Where(d => d.StateKey == null && d.RecId == itemAllocated.RecIdOfItemAllocatedFrom)
                .FirstOrDefault();
            if (group != null)
            {
                group.Quantity = group.Quantity - itemAllocated.Quantity;
                session.DBData.Save(group);
            }

            var cached = JsonConvert.DeserializeObject<DepotTransferItem>(JsonConvert.SerializeObject(itemAllocated));
            cached.Id = 0;
            cached.StateKey = null;
            session.DBData.Insert(cached);
        }

        private IEnumerable<DepotTransferItem> WorkingItems()
        {
            var groups = State.DepotTransfer.DepotTransferGroups ?? new List<DepotTransferItem>();
            foreach (var group in groups)
            {
                yield return group;
                foreach (var allocation in group.NewDepotTransferItems ?? new List<DepotTransferItem>())
                {
                    yield return allocation;
                }
            }
            foreach (var added in State.DepotTransfer.AddedItems ?? new List<DepotTransferItem>())
            {
                yield return added;
            }
        }

        private double GetPendingAllocations(string itemNo)
        {
            var pending = (State.DepotTransfer.DepotTransferGroups ?? new List<DepotTransferItem>())
                .SelectMany(a => a.NewDepotTransferItems ?? new List<DepotTransferItem>())
                .Concat(State.DepotTransfer.AddedItems ?? new List<DepotTransferItem>())
                .Where(a => a.ItemNo == itemNo);
            return pending.Sum(a => (double)(a.Quantity ?? 0));
        }

        private bool AreAnyServicesDue(StockItemSearchResult item)
        {
            if (serviceDueHelper == null || !(session.IsCorporate && session.MobileSystemOptions.ValidateServiceDueAllocationsCorp
                && session.SystemOptions.AlternateServiceTypes && session.Online))
            {
                return false;
            }

            var servicesDue = serviceDueHelper.GetItemServicesDueCorp(item.ItemNo, State.DepotTransfer.TransNo, false, false, true, string.Empty,
                ServiceDueEnums.ServiceDueDepotTransferDirection.ToDepot);
            var first = servicesDue?.FirstOrDefault();
            return first != null && string.IsNullOrWhiteSpace(first.WarningMessage) && !first.MessageOnly;
        }

        private void RaiseAutoAllocationValidation(AutoAllocationResult result, StockItemSearchResult item, DepotTransferItem group)
        {
            AutoAllocationValidation?.Invoke(this, new AutoAllocationValidationEventArgs(result, item, group));
        }
    }
}
