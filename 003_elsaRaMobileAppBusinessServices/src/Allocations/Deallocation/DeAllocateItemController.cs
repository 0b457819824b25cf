/*
 * Deallocation variant of the removal controller. It requires the found line to have a sub-group
 * and commits the whole removal as one DeallocateItem transaction instead of per-line
 * transactions. The local contract lines are then trimmed to match.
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
    public class DeAllocateItemController : AllocationItemRemovalControllerBase
    {
        public DeAllocateItemController(IAppServices session, string contNo) : base(session, contNo)
        {
        }

        public event EventHandler<EventArgs> ItemHasNoSubGroup;

        /// <summary>
        /// The transaction uses the session depot and passes the accessory flag as its live
        /// allocation parameter. Local lines are then consumed in order: a line no larger than the
        /// remainder is deleted, and a larger one is reduced. Example: lines of 2 and 5, removing
        /// 4: the first is deleted (2 left), then the second drops to 3.
        /// </summary>
        protected override void CommitRemoval(List<ContractPrepListItem> groups, double quantityToRemove)
        {
            var transaction = new Transaction(TransactionType.DeallocateItem);
            transaction.Parameters.Add(ParameterType.ContNo, State.ContNo);
            transaction.Parameters.Add(ParameterType.Item, State.ItemNo);
            transaction.Parameters.Add(ParameterType.Quantity, quantityToRemove);
            transaction.Parameters.Add(ParameterType.Depot, session.Depot);
            transaction.Parameters.Add(ParameterType.LiveAllocation, State.RemoveAccessories);
            transaction.Parameters.Add(ParameterType.Username, session.Userlicence.Username);

            this.session.SaveTransaction(transaction);

            foreach (var group in groups)
            {
                var item = session.DBData.GetTable<ContractItem>().Where(x => x.InspRECID == group.InspRecId).FirstOrDefault();
                if (quantityToRemove >= item.Qty)
                {
                    session.DBData.Delete(item);
                    quantityToRemove -= item.Qty;
                }
                else
                {
                    var removed = Math.Min(item.Qty, quantityToRemove);
                    item.Qty -= removed;
                    session.DBData.Save(item);
                    quantityToRemove -= removed;
                }

                if (quantityToRemove == 0)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The base check runs first, so contractItem is not null below. A blank sub-group raises
        /// ItemHasNoSubGroup with the item number and fails the search.
        /// </summary>
        protected override bool ValidateContractItem(ContractItem contractItem, string itemNo)
        {
            if (!base.ValidateContractItem(contractItem, itemNo))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(contractItem.SubGroup))
            {
                ItemHasNoSubGroup?.Invoke(this, new ShowItemHasNoSubGroupEventArgs(contractItem.ItemNo));
                return false;
            }

            return true;
        }
    }
}
