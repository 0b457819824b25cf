/*
 * Hire loading builder: Allocate records the item against the chosen line in the current
 * container, marks that line as the selected group, commits at once when live allocations are on,
 * raises an update, and always returns true.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Committer;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Builder
{
    public class HireLoadingAllocationBuilder : AllocationBuilderBase
    {
        public HireLoadingAllocationBuilder(
            IAppServices session,
            RaiseEventDelegatesBase raiseEventDelegates,
            IHireAllocationTextManager textManager,
            LoadingItemsCommitter allocationItemsCommitter)
            : base(session, raiseEventDelegates, textManager, allocationItemsCommitter) { }

        public override bool Allocate(HireAllocationState controllerState, ContractPrepListItem group, StockItem item, double quantity, bool overrideShortage, string bay, bool overrideServiceDue = false, string servicesOverridden = "")
        {
            // Stored so that the base AutoAllocate can rebuild the summary items from this state
            // afterwards.
            state = controllerState;
            ContractPrepTranInput tran;
            // Extra-hire lines use their own number and description with an empty depot, and
            // always override shortage.
            if (group.XHireItem)
                // S&H e-Hire items will not be found in the DB, so just use grp record
                tran = group.AddAllocation(group.ItemNo, group.Description, string.Empty, quantity, true, state.CurrentContainer);
            else
                tran = group.AddAllocation(item.ItemNo, item.Description, item.Depot, quantity, overrideShortage, state.CurrentContainer);

            raiseEventDelegates.SetSelectedGroup(group);

            // Without live allocations, nothing is committed here.
            if (Session.MobileSystemOptions.LiveAllocations)
                allocationItemsCommitter.CommitChange(state, group, tran, true, bay);

            // On the AutoAllocate path, the base raises RaiseItemUpdated again after this returns,
            // so the update fires twice.
            raiseEventDelegates.RaiseItemUpdated(group);
            return true;
        }
    }
}
