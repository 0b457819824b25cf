using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Allocations.Hire;
using elsaRa.Mobile.AppBusinessServices.Helpers.StockItemHelpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Allocations.ProcessWorkers.Searcher
{
	/// <summary>
	/// Base for searchers that turn scanned text into a stock item for a contract group. Subclasses
	/// set state and group on each search.
	/// </summary>
	public abstract class AllocationsItemSearcherBase
	{
		/// <summary>
		/// Values are single bits so a result can carry several conditions at once, such as found
		/// together with container.
		/// </summary>
		[Flags]
		public enum SearchResult
		{
			ItemIsContainer = 1 << 0,
			ItemHasSupplierRecall = 1 << 1,
			ItemFound = 1 << 2,
			ItemNotFound = 1 << 3,
			ItemIsUnAllocatable = 1 << 4,
			HireItemFoundForSalesGroup = 1 << 5,
			SaleItemFoundForHireGroup = 1 << 6,
			NonUniqueItemForComposedSubgroup = 1 << 7,
			ItemIsDisassembled = 1 << 8,
			ItemIsHighValueItem = 1 << 9
		}

		/// <summary>
		/// Pairs the result flags with the item found. StockItem is null when nothing was found.
		/// </summary>
		public class ItemSearchResult
		{
			public ItemSearchResult(SearchResult searchResult, StockItem stockItem)
			{
				SearchResult = searchResult;
				StockItem = stockItem;
			}

			public SearchResult SearchResult { get; }
			public StockItem StockItem { get; }
		}

		public class RaiseEventDelegatesBase
		{
			public Action<string> RaiseShowAdvancedSeach { get; set; }
		}

		protected readonly IAppServices session;
		protected readonly RaiseEventDelegatesBase raiseEventDelegates;
		private readonly ItemHelper itemHelper;

		protected HireAllocationState state;
		protected ContractPrepListItem group;

		public AllocationsItemSearcherBase(IAppServices session, RaiseEventDelegatesBase raiseEventDelegates, ItemHelper itemHelper)
		{
			this.session = session;
			this.raiseEventDelegates = raiseEventDelegates;
			this.itemHelper = itemHelper;
		}

		/// <summary>
		///     Searches for an item.
		/// </summary>
		/// <param name="searchText">The search term.</param>
		/// <param name="controllerState">The controller.</param>
		/// <param name="group">The group.</param>
		/// <param name="overrideConfiguredSearch">if set to <c>true</c> will use normal item search settings which will ignore the Mobile Search settings.</param>
		/// <returns>The search result and the found item (if any)</returns>
		public abstract ItemSearchResult SearchForItem(string searchText, HireAllocationState controllerState, ContractPrepListItem group, bool overrideConfiguredSearch = false);

		/// <summary>
		///     Gets the item.
		/// </summary>
		/// <param name="searchText">The search term.</param>
		/// <param name="overrideConfiguredSearch">if set to <c>true</c> will use normal item search settings which will ignore the Mobile Search settings.</param>
		/// <param name="overrideComposedItemCheck">if set to <c>true</c> will not check to see if this item is a temporary composed item</param>
		/// <returns>The found item</returns>
		protected StockItem GetItem(string searchText, bool overrideConfiguredSearch = false, bool overrideComposedItemCheck = false)
		{
			StockItem item = itemHelper.GetItem(searchText, session.Depot, StockItemEnums.SearchActive.UseConfigurationSetting, StockItemEnums.SearchUnique.UseConfigurationSetting, string.Empty, StockItemEnums.SearchType.DependOnMainSearchType, string.Empty, StockItemIdentifierEnum.InspectionBarcode, string.Empty, false, overrideConfiguredSearch, overrideComposedItemCheck, false);
			return item;
		}

		/// <summary>
		/// Looks for a temporary composed item built from the given item number. Returns null when
		/// there is none or when it cannot be loaded, so callers fall back to the plain item.
		/// </summary>
		public ItemSearchResult HandleComposedItems(string searchText)
		{
			var composedItemNumber = StockCompositionHelper.GetListOfComposedItemNumbers(searchText, session);
			if (!composedItemNumber.Any()) return null;

			// Only the first composed item number is used. The configured mobile search is
			// overridden so that the number resolves by normal item search.
			var item = GetItem(composedItemNumber.First(), true);
			if (item == null) return null;

			return new ItemSearchResult(SearchResult.ItemFound, item);
		}
	}
}
