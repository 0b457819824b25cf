/*
 * Loads allocation groups for the state's contract with the helper's loading flag set to false,
 * passing the push-message record id through. The base class sets state before GetGroups is
 * called, then filters, links and summarises the result.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Loader
{
	public class AllocationItemsLoader : AllocationItemsLoaderBase
	{
		public AllocationItemsLoader(IAllocationsLoaderHelper helper, IAppServices session, IHireAllocationTextManager textManager)
			: base(helper, session, textManager)
		{
		}

		protected override List<ContractPrepListItem> GetGroups(string childContracts, string pushMessageRecId)
		{
			return helper.LoadAllocationItems(state.ContNo, childContracts, false, pushMessageRecId);
		}
	}
}
