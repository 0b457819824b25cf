/*
 * Base controller for removing a quantity of an item from a contract's allocations. A search loads
 * one qualifying contract line into State, and the user can then adjust the quantity and the
 * accessory flag. RemoveItem gathers every qualifying line for that item, checks that together
 * they hold enough, and passes them to CommitRemoval, which subclasses may replace. The default
 * CommitRemoval works through the lines in order, reducing a line with a DeallocateCLI transaction
 * or removing it whole with a PrepCompleteRemoveLine transaction, and mirrors each change in the
 * local table. Results are reported through events and boolean returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.Deallocation
{
    public abstract class AllocationItemRemovalControllerBase : IAllocationItemRemovalController, IContractItemSearch
    {
        // Constructor
        public AllocationItemRemovalControllerBase(IAppServices session, string contNo)
        {
            this.session = session;

            State = new RemoveItemFormState(contNo);
            FinalItem = true;
            // Keeps hire and sale lines of this contract that are allocated, not available or
            // pending pick. The filter reads State.ContNo each time it runs, so it always follows
            // the current State object.
            contItemFilter = x => x.ContNo == State.ContNo && (x.Type == ContractItem.TypeEnum.Hire || x.Type == ContractItem.TypeEnum.Sale) && (x.Status == ContractItem.StatusEnum.Allocated || x.Status == ContractItem.StatusEnum.NotAvailable || x.Status == ContractItem.StatusEnum.PendingPick);
        }

        // Events
        public event EventHandler<ShowContItemAdvancedSearchEventArgs> ShowAdvancedSearchItem;
        public event EventHandler<EventArgs> ItemRemoved;
        public event EventHandler<EventArgs> ItemFound;
        public event EventHandler<QuantityToHighEventArgs> QtyHigherThanOnContMessage;
        public event EventHandler<RemovalStateUpdateEventArgs> StateUpdated;
        public event EventHandler<EventArgs> ItemNotFoundOnContract;

        protected IAppServices session;
        public bool FinalItem { get; set; }
        public RemoveItemFormState State { get; set; }
        private Func<ContractItem, bool> contItemFilter;

        public void Reset()
        {
            // RefreshViewState, UpdateRemoveAccesories and UpdateQuantity check for a null State;
            // the other members use State directly.
            State = null;
        }

        public void RefreshViewState()
        {
            if (State != null && StateUpdated != null)
            {
                var args = State.GenerateStateUpdatedArgs();
                StateUpdated.Invoke(this, args);
            }
        }

        public bool SearchForItem(string itemNo)
        {
            // Matches on barcode or item number, then applies the contract filter in memory after
            // ToList, because the filter is a plain delegate. When several lines qualify, the
            // first one is used.
            var contractItem = session.DBData.GetTable<ContractItem>().Where(x => x.Barcode == itemNo || x.ItemNo == itemNo).ToList().FirstOrDefault(x => contItemFilter(x));
    
            if (!ValidateContractItem(contractItem, itemNo))
            {
                return false;
            }

            State.LoadContItem(contractItem);
            RefreshViewState();

            RaiseEventWithNullCheck(ItemFound);

            return true;
        }

        /// <summary>
        /// A null line means nothing qualified, so the advanced search opens with the scanned text
        /// and the search fails. Subclasses add their checks on top of this one.
        /// </summary>
        protected virtual bool ValidateContractItem(ContractItem contractItem, string itemNo)
        {
            if (contractItem == null)
            {
                RaiseShowAdvancedSearch(itemNo);
                return false;
            }

            return true;
        }

        public bool RemoveItem()
        {
            // A loaded item and a quantity of at least one are required; a cleared state holds
            // quantity 0 and is rejected here.
            if (!State.ItemLoaded || string.IsNullOrWhiteSpace(State.ItemNo) || State.Quantity < 1)
            {
                return false;
            }

            var groups = GetAllocationGroups(State.ItemNo);

            if (!groups.Any())
            {
                RaiseEventWithNullCheck(ItemNotFoundOnContract);
                return false;
            }

            // All qualifying lines together must cover the request. Example: lines of 2 and 3
            // allow up to 5, so asking for 6 raises the quantity message and removes nothing.
            if (groups.Sum(a => a.TotalQuantityToProcess) < State.Quantity)
            {
                QtyHigherThanOnContMessage?.Invoke(this, new QuantityToHighEventArgs(State.ItemNo));
                return false;
            }

            CommitRemoval(groups, State.Quantity);

            RaiseEventWithNullCheck(ItemRemoved);
            return true;
        }

        public void UpdateRemoveAccesories(bool newValue)
        {
            if (State != null)
            {
                State.RemoveAccessories = newValue;
            }
        }

        public void UpdateQuantity(double newValue)
        {
            State?.UpdateQuantity(newValue);
        }

        public void ClearContItem()
        {
            State.ClearContItem();
            RefreshViewState();
        }

        private void RaiseShowAdvancedSearch(string searchText)
        {
            ShowAdvancedSearchItem?.Invoke(
               this,
               new ShowContItemAdvancedSearchEventArgs(State.ContNo, ContractItemSearchType.Items)
               {
                   SearchText = searchText
               });
        }

        protected void RaiseEventWithNullCheck(EventHandler<EventArgs> eventToRaise)
        {
            if (eventToRaise != null)
            {
                eventToRaise.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Each qualifying line becomes one group that carries its full quantity and its inspection
        /// record id. That id identifies the line in later transactions and lookups.
        /// </summary>
        private List<ContractPrepListItem> GetAllocationGroups(string itemNo)
        {
            return session.DBData.GetTable<ContractItem>().Where(x => x.ItemNo == itemNo).ToList().Where(a => contItemFilter(a)).Select(a => new ContractPrepListItem
            {
                ContNo = a.ContNo,
                Depot = a.Depot,
                ItemNo = a.ItemNo,
                TotalQuantityToProcess = a.Qty,
                InspRecId = a.InspRECID
            }).ToList();
        }

        /// <summary>
        /// Groups are consumed in the order returned. A group larger than the remainder is reduced
        /// by the remainder; otherwise the whole line is removed. Example: groups of 3 and 5,
        /// removing 4: the first line is removed whole (3 taken, 1 left), then the second is
        /// reduced by 1 and the loop stops.
        /// </summary>
        protected virtual void CommitRemoval(List<ContractPrepListItem> groups, double quantityToRemove)
        {
            foreach (var group in groups)
            {
                var thisLot = group.TotalQuantityToProcess;
                if (group.TotalQuantityToProcess > quantityToRemove)
                {
                    ReducePickableQuantity(group, quantityToRemove);
                }
                else
                {
                    RemovePickableItem(group, quantityToRemove);
                }

                var removed = Math.Min(quantityToRemove, thisLot);
                quantityToRemove -= removed;

                if (quantityToRemove == 0)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Sends a DeallocateCLI transaction for the partial quantity, then lowers the local line's
        /// quantity and picked quantity to match, with picked quantity floored at zero. Example:
        /// Qty 5 and QtyPicked 2, removing 3, give Qty 2 and QtyPicked 0.
        /// </summary>
        private void ReducePickableQuantity(ContractPrepListItem group, double QuantityToRemove)
        {
            // Deallocate
            var transaction = new Transaction(TransactionType.DeallocateCLI);
            transaction.Parameters.Add(ParameterType.ContNo, group.ContNo);
            transaction.Parameters.Add(ParameterType.ItemNo, group.ItemNo);
            transaction.Parameters.Add(ParameterType.Quantity, QuantityToRemove);
            transaction.Parameters.Add(ParameterType.Depot, group.Depot);
            transaction.Parameters.Add(ParameterType.LineIdentifier, group.InspRecId);
            session.SaveTransaction(transaction);

            // Update prepbatch tables
            var item = session.DBData.GetTable<ContractItem>().Where(x => x.InspRECID == group.InspRecId).FirstOrDefault();
            item.Qty -= QuantityToRemove;
            item.QtyPicked = Math.Max(0, item.QtyPicked - QuantityToRemove);
            session.DBData.Save(item);
        }
        /// <summary>
        /// Removes the whole line. The transaction carries the line's full quantity rather than the
        /// remaining amount requested, and the local line is deleted afterwards.
        /// </summary>
        private void RemovePickableItem(ContractPrepListItem group, double QuantityToRemove)
        {
            // Lines with accessory parents must be removed using standard system
            // calculations to ensure the accessories are deallocated properly
            var AccList = session.DBData.GetTable<ContractItem>().Where(x => x.InspPARITEM == group.InspRecId);
            // The accessory flag stays on only if the user set it and other lines name this line's
            // inspection record as their parent.
            State.RemoveAccessories = AccList.Count() > 0 && State.RemoveAccessories;

            var transaction = new Transaction(TransactionType.PrepCompleteRemoveLine);
            transaction.Parameters.Add(ParameterType.ContNo, group.ContNo);
            transaction.Parameters.Add(ParameterType.ItemNo, group.ItemNo);
            transaction.Parameters.Add(ParameterType.Quantity, group.TotalQuantityToProcess);
            transaction.Parameters.Add(ParameterType.Depot, group.Depot);
            transaction.Parameters.Add(ParameterType.LineIdentifier, group.InspRecId);
            transaction.Parameters.Add(ParameterType.Username, session.Userlicence.Username);
            transaction.Parameters.Add(ParameterType.LiveAllocation, false);
            session.SaveTransaction(transaction);

            var item = session.DBData.GetTable<ContractItem>().Where(x => x.InspRECID == group.InspRecId).FirstOrDefault();
            session.DBData.Delete(item);
        }
    }
}
