/*
 * Handles depot transfer allocation in "standard" mode. New items are added to their groups
 * locally, and each allocation is queued as a saved transaction instead of being executed against
 * the server. CommitAllocation serializes the allocation parameters to JSON, stores them in a
 * Transaction through session.SaveTransaction, marks the item locally and saves state. It always
 * returns true. Refreshing is a no-op, so the groups only change through local calls.
 */
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.Utilities;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.DepotTransfers.Allocation
{
    public class AllocationControllerStandard : AllocationControllerBase
    {
        public AllocationControllerStandard(IAppServices activitySession, IServiceDueHelper serviceDueHelper) : base(activitySession, serviceDueHelper)
        {
        }

        /// <summary>
        /// Each group's NewDepotTransferItems are queued, then AddedItems are committed, then the
        /// mobile action is created if required, and finally Reset runs. The return values of
        /// CommitAllocation are ignored because they are always true.
        /// </summary>
        public override void CommitAllocations()
        {
            foreach (var depotTransfer in State.DepotTransfer.DepotTransferGroups)
            {
                if (depotTransfer.NewDepotTransferItems != null)
                {
                    foreach (DepotTransferItem newDepotTransferItem in depotTransfer.NewDepotTransferItems)
                    {
                        CommitAllocation(newDepotTransferItem);
                    }
                }
            }
                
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

        /// <summary>
        /// The item is added to its group without any server call or lock. Unlike the live mode, it
        /// is not marked as allocated locally here.
        /// </summary>
        public override void HandleNewAllocationItem(string groupRecId, string newItemJSON)
        {
            var depotTransferGroup = State.DepotTransfer.DepotTransferGroups.Where(a => a.RecId == groupRecId).FirstOrDefault();
            DepotTransferItem newDepotTransferItem = DeserializeDepotTransferItem(newItemJSON);
            AddNewAllocationItemToGroup(depotTransferGroup, newDepotTransferItem);
            SaveState();
            RaiseFormStateChanged();
        }

        /// <summary>
        /// Standard mode does not poll, so both thread hooks do nothing.
        /// </summary>
        public override void StartRefreshThread(){}

        public override void StopRefreshThread(){}

        /// <summary>
        /// The item starts at a quantity of one and is attached to the group. No transaction is
        /// queued in this method.
        /// </summary>
        public override void AddNewAllocationFromAutoAllocation(DepotTransferItem depotTransferGroup, StockItemSearchResult item)
        {
            var quantity = 1;
            if (ShowNonUniqueQuantityPicker(depotTransferGroup, item)) return;
            lock (refreshItemLock)
            {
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
                AddNewAllocationItemToGroup(depotTransferGroup, newDepotTransferItem);
                RaiseFormStateChanged();
            }
        }

        public override bool CommitAllocation(DepotTransferItem itemToAllocate)
        {
            var stkOverride = CanOverride();
            // The parameter set matches the live mode's. Office sessions get dtiStatus 0 and
            // stkOverride 0, and others get 1 and the CanOverride value.
            var json = JsonConvert.SerializeObject(new AllocateDepotTransferItemParameters()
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
            });
            Transaction t = new Transaction(TransactionType.DepotTransferAllocateItem);
            // The whole parameter object travels as a single JSON string parameter.
            t.Parameters.Add(ParameterType.StringData, json);
            session.SaveTransaction(t);
            CommitAllocationLocally(itemToAllocate);
            SaveState();
            // The result does not depend on connectivity, because the transaction is only stored
            // for later.
            return true;
        }
    }
}
