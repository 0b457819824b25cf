/*
 * A container searcher for live allocations. It keeps all of the base behaviour except the
 * availability check. That check always asks for quantity 1 and ignores the pending quantity the
 * base computes. For example, with 5 units already pending it still checks only 1. Contract dates,
 * contract number and the other arguments match the base call.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.ContainerSearcher
{
	public class LiveAllocationsContainerSearcher : AllocationsContainerSearcher
	{
		public LiveAllocationsContainerSearcher(IAppServices session, RaiseEventDelegates raiseEventDelegates, IAllocationContainerSearchHelper helper, IHireAllocationTextManager textManager, System.Action saveState, object containerLock) 
			: base(session, raiseEventDelegates, helper, textManager, saveState, ref containerLock)
		{
		}

		protected override StockItemEnums.ItemAvailability ItemAvailability(StockItem item, double checkQuantity, HireAllocationState state) => helper.CheckAvailability(item.ItemNo, 1, state.Contract.StartDate, state.Contract.EndDate, string.Empty, true, false, state.Contract.ContNo, true);
	}
}
