/*
 * Commits a hire allocation: the shared base commit runs first, then each added item in the state
 * is passed to the helper's CommitAddItem with the state's contract and the bay. LoadingMode is
 * fixed to false, so the base committer works in its non-loading mode.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Committer
{
	public class AllocationItemsCommitter : CommitterBase
	{
		public AllocationItemsCommitter(IAppServices session, IAllocationsCommitterHelper helper, IHireAllocationTextManager textManager, Action<ShowMessageEventArgsBase.MessageType, string, string> raiseShowMessage, Action<ContractPrepListItem, ContractPrepTranInput> cancelLiveAllocation)
			: base(helper, session, textManager, raiseShowMessage, cancelLiveAllocation)
		{
		}

		public override void CommitChanges(HireAllocationState state, string bay)
		{
			base.CommitChanges(state, bay);

			// Added items are committed only after the base commit has finished, one helper call
			// per item in list order; an empty AddedItems list leaves just the base commit.
			foreach (AddedItem item in state.AddedItems)
			{
				helper.CommitAddItem(state.Contract, item, bay);
			}
		}

		protected override bool LoadingMode => false;
	}
}
