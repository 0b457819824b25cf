/*
 * Picks the container searcher for the session. When the LiveAllocations option is on, it builds
 * the live variant, which checks availability for a single unit. Otherwise it builds the base
 * searcher, which checks the scan plus pending quantities. Both are given the same lock object, so
 * they serialise against the caller's lock.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Interfaces;
using static elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.ContainerSearcher.AllocationsContainerSearcher;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.ContainerSearcher
{
	public static class AllocationsContainerSearcherFactory
	{
		public static AllocationsContainerSearcher GetInstance(IAppServices session, AllocationsContainerSearcher.RaiseEventDelegates raiseEventDelegates, IAllocationContainerSearchHelper helper, IHireAllocationTextManager textManager, Action saveState, ref object containerLock)
		{
			if (session.MobileSystemOptions.LiveAllocations)
			{
				return new LiveAllocationsContainerSearcher(session, raiseEventDelegates, helper, textManager,
					saveState, containerLock);
			}

			return new AllocationsContainerSearcher(session, raiseEventDelegates, helper, textManager,
				saveState, ref containerLock);
		}
	}
}
