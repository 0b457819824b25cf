/*
 * Finds contracts whose number, account, account name, their reference or contract name contains
 * the search text. Online, it sends a ContractSearch transaction carrying the text and
 * SearchFilter through the injected helper. Offline, it reads the local Contract and ContractItem
 * tables and applies the ContractSearchFilter flags itself. Search replaces Results, picks the
 * path from session.Online and always raises completion afterwards. In both paths the helper
 * creates the SearchResult objects, so their display format is set in one place.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;


namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
	public class ContractSearchController
		: AdvancedSearchControllerBase
	{
		private const int ResultCount = 200;
		private readonly IContractSearchHelper searchHelper;

		public ContractSearchController(IAppServices session, IContractSearchHelper searchHelper)
			: base(session)
		{
			this.searchHelper = searchHelper ?? throw new NullReferenceException(nameof(searchHelper));
		}

		public override void Search(string searchText)
		{
			//Reset the results
			Results = new List<SearchResult>();

			if (session.Online) { SearchOnline(searchText); } else { SearchOffline(searchText); }

			RaiseSearchComplete();
		}

		void SearchOnline(string searchText)
		{
			Transaction thisTransaction = new Transaction(TransactionType.ContractSearch);
			thisTransaction.Parameters.Add(ParameterType.SearchText, searchText);
			thisTransaction.Parameters.Add(ParameterType.SelectFilter, SearchFilter);

			var searchResults = searchHelper.SearchOnline(thisTransaction);
			Results.AddRange(searchResults);
		}

		void SearchOffline(string searchText)
		{
			// SearchFilter is read as a flags value, so several filters can be combined, and each
			// set flag adds one more condition that a contract must meet.
			var filter = (ContractSearchFilter)SearchFilter;

			var query = session.DBData.GetTable<Contract>();//Get all contracts
			// Sorting by contract number before the cap means Take(100) keeps the first 100
			// matching contracts in ContNo order.
			query = query.Where(x =>   ((x.ContNo.Contains(searchText)) 
									|| (x.Acct.Contains(searchText)) 
									|| (x.AcctName.Contains(searchText)) 
									|| (x.TheirRef.Contains(searchText)) 
									|| (x.ContName.Contains(searchText))))
                                       .OrderBy(c => c.ContNo);

			// NotCompleted drops contracts whose status is Complete or Invoiced; every other
			// status stays.
			if (filter.HasFlag(ContractSearchFilter.NotCompleted))
			{
				query = query.Where(x => x.Status != Contract.StatusEnum.Complete && x.Status != Contract.StatusEnum.Invoiced);
			}

			// The 100 cap is applied before the item-based flag checks below, so fewer than 100
			// results can come back even when more contracts would pass all filters.
			foreach (var contract in query.Take(100))
			{
                // ok starts true, and each set flag can only turn it false; once it is false, the
                // later flag checks are skipped.
                var ok = true;

                if (ok && filter.HasFlag(ContractSearchFilter.Despatch))
                {
                    
                    // For Despatch, a contract qualifies if it has at least one Sale or Service
                    // item.
                    ok = session.DBData.GetTable<ContractItem>().AsEnumerable().Any(x => x.ContNo == contract.ContNo &&
                            (x.Type == ContractItem.TypeEnum.Sale || x.Type == ContractItem.TypeEnum.Service));

                    if (!ok)
                    {
                        if (session.AppSettings.ProductType == ElsaRaProductVersionEnum.Corporate)
                        {
                           // Corporate only: equipment or extra items that are booked but not yet
                           // fully picked also count as despatchable. This comparison uses
                           // contract.ContNo.
                           ok = session.DBData.GetTable<ContractItem>().AsEnumerable()
                                        .Any(x => x.ContNo == contract.ContNo && 
                                                    (x.Type == ContractItem.TypeEnum.Equip || x.Type == ContractItem.TypeEnum.Extra) &&
                                                     x.Status == ContractItem.StatusEnum.Booked &&
                                                     x.Qty > x.QtyPicked);
                        }
                    }
				}

				if (ok && filter.HasFlag(ContractSearchFilter.PickUp))
                {
					// For PickUp, the contract needs at least one item with status Despatched.
					ok = session.DBData.GetTable<ContractItem>().AsEnumerable().Any(x => x.ContNo == contract.ContNo && x.Status == ContractItem.StatusEnum.Despatched);
				}

				if (ok && filter.HasFlag(ContractSearchFilter.Partially))
                {
					// For Partially, the contract needs a booked Equip or Extra item that is not
					// fully picked; for example, Qty 5 with QtyPicked 3 qualifies, while 5 with 5
					// does not.
					ok = session.DBData.GetTable<ContractItem>().AsEnumerable().Any(x => x.ContNo == contract.ContNo && x.QtyPicked < x.Qty &&
																		  (x.Type == ContractItem.TypeEnum.Equip || x.Type == ContractItem.TypeEnum.Extra)
								&& x.Status == ContractItem.StatusEnum.Booked);
				}

                if (ok)
                {
                    var searchResult = searchHelper.BuildSearchResult(contract.ContNo, contract.ContName, contract.Acct, contract.AcctName, 
                                                                        contract.DelAddress, contract.DelPostcode, contract.DelName, contract.TheirRef);
                    Results.Add(searchResult);
                }
			}
		}
    }
}
