/*
 * Looks up cost groups of one cost type by code or name. SearchFilter carries the type: online it
 * is sent as the SearchType parameter, and offline it is matched against CostType. Online queries
 * go through a CostGroupSearch transaction run by the injected helper, and offline queries read
 * the local CostGroup table. Search replaces Results before either path and raises completion
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
	public class CostGroupSearchController : AdvancedSearchControllerBase
	{
		private readonly ICostGroupSearchHelper searchHelper;

		public CostGroupSearchController(IAppServices session, ICostGroupSearchHelper searchHelper) : base(session)
		{
			this.searchHelper = searchHelper ?? throw new NullReferenceException(nameof(searchHelper));
		}

		public override void Search(string searchText)
		{
			Results = new List<SearchResult>();

			if (session.Online) { SearchOnline(searchText); } else { SearchOffline(searchText); }
			RaiseSearchComplete();
		}

		private void SearchOnline(string searchText)
		{
			// An empty string is sent to the server as "%" instead; a null searchText is not
			// replaced.
			if (searchText == "") { searchText = "%"; }

			Transaction thisTransaction = new Transaction(TransactionType.CostGroupSearch);
			thisTransaction.Parameters.Add(ParameterType.SearchText, searchText);
			thisTransaction.Parameters.Add(ParameterType.SearchType, SearchFilter);

			var searchResults = searchHelper.SearchOnline(thisTransaction);
			Results.AddRange(searchResults);
		}

        private void SearchOffline(string searchText)
        {
            // The offline query has no ordering or cap, so every matching row is added in the
            // order the table returns it.
            var query = session.DBData.GetTable<CostGroup>()
                        .Where(x => x.CostType == SearchFilter)
                        .Where(x => (x.Code.Contains(searchText)) ||
                                    x.Name.Contains(searchText));

		    foreach (var result in query)
		    {
				var searchResult = searchHelper.BuildSearchResult(result.Code, result.Name);
				Results.Add(searchResult);
			}
		}
	}
}
