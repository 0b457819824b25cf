/*
 * Searches the locally stored items of one contract by item number or barcode, ignoring case, and
 * turns each match into a display SearchResult whose labels come from the injected text manager.
 * The constructor requires a non-empty contract number and a text manager. Search clears the list
 * in place. It keeps rows that belong to the contract, pass the filter chosen by searchType and
 * have a non-blank subgroup. It then returns one row per item number, up to 100, and raises
 * completion.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.Helpers;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
	public class ContractItemSearchController
		: AdvancedSearchControllerBase
	{
		private readonly string contNo;
		private readonly ContractItemSearchType searchType;
		private readonly IContractItemSearchTextManager textManager;

		public ContractItemSearchController(IAppServices session, string contNo, ContractItemSearchType searchType, IContractItemSearchTextManager textManager)
			: base(session)
		{
			NullReferenceChecker.CheckForEmptyStringAndAssign(contNo, "ContNo", out this.contNo);
			this.textManager = textManager ?? throw new System.NullReferenceException(nameof(textManager));
			this.searchType = searchType;
			Results = new List<SearchResult>();
		}

		public override void Search(string searchText)
		{
			//Clear out the results
			Results.Clear();
			// Blank or whitespace-only text leaves Results empty and returns before
			// RaiseSearchComplete, so no completion event follows such a call.
			if (string.IsNullOrWhiteSpace(searchText)) { return; }

			//search for contract items that match the search text
			foreach (var contractItem in session.DBData.GetTable<ContractItem>().AsEnumerable()
					.Where(a => (a.ItemNo.ToLower()).Contains(searchText.ToLower()) || (a.Barcode.ToLower()).Contains(searchText.ToLower()))
					.Where(a => (a.ContNo == contNo && ContractItem.GetSearchFilter(searchType)(a) && !string.IsNullOrWhiteSpace(a.SubGroup)))
					.GroupBy(c => c.ItemNo).Select(grp => grp.FirstOrDefault())
					.Take(100))
			{
				// GroupBy keeps only the first row for each ItemNo, so an item listed twice on the
				// contract gives one result, and Take(100) counts rows after that de-duplication.
				AddResult(contractItem.ItemNo, contractItem.Description, contractItem.SubGroup);
			}

			RaiseSearchComplete();
		}

		private void AddResult(string itemNo, string description, string subGroup)
		{
			// Value keeps the raw item number for selection, while the three display lines are
			// built from empty strings with labels from the text manager; the description line
			// uses no label.
			string title = TextHelper.AppendDetails(string.Empty, true, textManager.ItemNumber(), itemNo);
			string details1 = TextHelper.AppendDetails(string.Empty, false, textManager.SubGroup(), subGroup);
			string details2 = TextHelper.AppendDetails(string.Empty, false, string.Empty, description);

			//Create a new SearchResult and add it to the list
			SearchResult searchResult = new SearchResult { Value = itemNo, Title = title, Details = details1, Details2 = details2 };
			Results.Add(searchResult);
		}
	}
}
