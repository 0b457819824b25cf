/*
 * Loads groups for hire loading: the helper is called with its loading flag set to true and a null
 * push-message record id, so the pushMessageRecId the base passes in is ignored.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Loader
{
	public class HireLoadingItemsLoader : AllocationItemsLoaderBase
	{
		public HireLoadingItemsLoader(IAllocationsLoaderHelper helper, IAppServices session, IHireAllocationTextManager textManager)
			: base(helper, session, textManager)
		{
		}

		protected override List<ContractPrepListItem> GetGroups(string childContracts, string pushMessageRecId)
		{
			return helper.LoadAllocationItems(state.ContNo, childContracts, true, null);
		}
	}
}
