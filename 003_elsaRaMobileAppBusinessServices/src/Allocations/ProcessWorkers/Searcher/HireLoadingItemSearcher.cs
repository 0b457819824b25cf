/*
 * Searches for a stock item while loading hired items. It looks the item up without the
 * composed-item check. If the item is found, it then tries the composed-item lookup on that item's
 * number and returns the composed item when there is one, otherwise the plain item. If nothing is
 * found, it raises the advanced search for hire items and returns ItemNotFound with no item.
 */
using System;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Searcher
{
	public class HireLoadingItemSearcher : AllocationsItemSearcherBase
	{
		/// <summary>
		/// Kept under its own type so RaiseShowAdvancedSearchForItems, used when nothing is found,
		/// can be called.
		/// </summary>
		private readonly RaiseEventDelegates allocationRaiseEventDelegates;

		public HireLoadingItemSearcher(IAppServices session, RaiseEventDelegates raiseEventDelegates, ItemHelper itemHelper)
			: base(session, raiseEventDelegates, itemHelper) => allocationRaiseEventDelegates = raiseEventDelegates;

		public override ItemSearchResult SearchForItem(string searchText, HireAllocationState controllerState, ContractPrepListItem group, bool mandatoryTestInspection = false)
		{
			state = controllerState ?? throw new NullReferenceException(nameof(state));
			this.group = @group;

			var item = GetItem(searchText, false, true);

			if (item != null)
			{
				// HandleComposedItems returns null when the number has no composed items or the
				// first one can't be loaded, so the null-conditional falls through to the plain
				// item.
				var composedItem = HandleComposedItems(item.ItemNo);
				if (composedItem?.StockItem != null) return composedItem;

				return new ItemSearchResult(SearchResult.ItemFound, item);
			}

			allocationRaiseEventDelegates.RaiseShowAdvancedSearchForItems(searchText, ElsaRaGroupType.Hire);
			return new ItemSearchResult(SearchResult.ItemNotFound, null);
		}
	}
}
