/*
 * Fills a hire allocation state with its groups. Each public method first stores the state, then a
 * subclass's GetGroups loads the groups for the state's contract. The groups are linked to each
 * other, given project headers for the child contracts, and summary items are rebuilt from them.
 * GetAllocationItems also drops groups that aren't display groups; GetAllAllocationItems keeps
 * every group. RefreshSummaryItems only rebuilds the summaries from the list already in the state.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Allocations.Interfaces.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Interfaces;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Loader
{
	public abstract class AllocationItemsLoaderBase
	{
		protected readonly IAllocationsLoaderHelper helper;
		/// <summary>
		/// Set by each public method before anything else runs, because GetGroups and the private
		/// helpers read it instead of taking the state as a parameter.
		/// </summary>
		protected HireAllocationState state;
		private readonly IAppServices session;
		private readonly IHireAllocationTextManager textManager;

		public AllocationItemsLoaderBase(IAllocationsLoaderHelper helper, IAppServices session, IHireAllocationTextManager textManager)
		{
			this.helper = helper ?? throw new ArgumentNullException(nameof(helper));
			this.session = session ?? throw new ArgumentNullException(nameof(session));
			this.textManager = textManager ?? throw new ArgumentNullException(nameof(textManager));
		}

		protected abstract List<ContractPrepListItem> GetGroups(string childContracts, string pushMessageRecId);

		public void GetAllocationItems(HireAllocationState state, string childContracts)
		{
			// A null state throws before any loading, leaving the stored state unchanged.
			this.state = state ?? throw new NullReferenceException(nameof(state));

			string pushMessageRecId = state.PushMessageRecId ?? string.Empty;

			state.ListItems = GetGroups(childContracts, pushMessageRecId);
			// The copy gives IsDisplayGroup the full unfiltered list to judge each group while
			// RemoveAll shrinks state.ListItems.
			var allGroups = new List<ContractPrepListItem>(state.ListItems);
			state.ListItems.RemoveAll(x => !x.IsDisplayGroup(allGroups));

			// Relations and headers are built from the filtered list, and the summaries are built
			// last so they reflect both.
			SetItemRelations();
			SetProjectHeaders(childContracts);

			state.SummaryItems = ContractPrepListItem.CreateSummaryItems(state.ListItems, textManager);
		}

		public void GetAllAllocationItems(HireAllocationState state, string childContracts)
		{
			this.state = state ?? throw new NullReferenceException(nameof(state));

			string pushMessageRecId = state.PushMessageRecId ?? string.Empty;

			state.ListItems = GetGroups(childContracts, pushMessageRecId);

			SetItemRelations();
			SetProjectHeaders(childContracts);

			state.SummaryItems = ContractPrepListItem.CreateSummaryItems(state.ListItems, textManager);
		}

		/// <summary>
		/// Rebuilds only the summaries from the state's current ListItems, with no reload,
		/// filtering or relinking.
		/// </summary>
		public void RefreshSummaryItems(HireAllocationState state)
		{
			this.state = state ?? throw new NullReferenceException(nameof(state));

			state.SummaryItems = ContractPrepListItem.CreateSummaryItems(state.ListItems, textManager);
		}

		private void SetItemRelations()
			=> ContractPrepListItem.SetItemRelations(state.ListItems);

		private void SetProjectHeaders(string childContracts)
			=> ContractPrepListItem.SetProjectHeaders(childContracts, state.ListItems, session);
	}
}
