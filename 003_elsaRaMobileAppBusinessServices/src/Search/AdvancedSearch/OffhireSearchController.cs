/*
 * Searches for off-hire documents of one type, asking the server when the session is online and
 * querying the local database otherwise. Search empties Results, fills it by one of the two paths,
 * then raises the completion event, so listeners see only this call's results. Both paths pass raw
 * data to the injected helper, which builds a SearchResult for the configured document type. Both
 * paths drop null items and any item whose Value is already in the list, so the first result for a
 * given Value wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
    public class OffhireSearchController : AdvancedSearchControllerBase
    {
        private readonly OffhireTypeEnum documentType;
        private readonly IOffHireSearchHelper searchHelper;

        public OffhireSearchController(IAppServices session, OffhireTypeEnum documentType, IOffHireSearchHelper searchHelper)
            : base(session)
        {
            this.documentType = documentType;
            // Both search paths depend on the helper, so a missing one fails here at construction
            // rather than later during a search.
            this.searchHelper = searchHelper ?? throw new NullReferenceException(nameof(searchHelper));
        }

        public override void Search(string searchText)
        {
            // A fresh list on each call discards results from the previous search.
            Results = new List<SearchResult>();
            if (session.Online)
            {
                SearchOnline(searchText);
            }
            else
            {
                SearchOffline(searchText);
            }

            RaiseSearchComplete();
        }

        private void SearchOnline(string searchText)
        {
            var t = new Transaction(TransactionType.SearchForOffHire);
            t.Parameters.Add(ParameterType.SearchText, searchText);

            // Null entries are filtered out before the duplicate check below reads their Value.
            var results = searchHelper.SearchOnline(t, documentType).Where(x => x != null);
            foreach (var result in results)
            {
                // Keeps only the first result per Value; for example, two items with Value "C100"
                // give one entry. Each check scans the whole list, so the cost grows with the
                // square of the result count.
                if (!Results.Any(x => x.Value == result.Value))
                {
                    Results.Add(result);
                }
            }
        }

        /// <summary>
        /// Row shape for the offline query; the column aliases in the SQL match these property
        /// names.
        /// </summary>
        class OfflineSearchResult
        {
            public string ContNo { get; set; }

            public string Collection { get; set; }

            public string OHNC { get; set; }

            public string Acct { get; set; }

            public string AcctName { get; set; }
        }

        private void SearchOffline(string searchText)
        {
            // Each of the seven placeholders is wrapped in % wildcards, so the text can match
            // anywhere in the contract number, either item document number, the account, the
            // account name, the item number or the description. The document numbers are cast to
            // text so they can be matched as substrings. Only items with Status 1 or 6 qualify.
            // Distinct merges identical rows from several matching items, and at most 100 rows
            // come back, ordered by contract number.
            var sql = @"Select   Distinct
                                    C.ContNo as ContNo, 
                                    CI.DocNo4 as Collection, 
                                    CI.DocNo5 as OHNC, 
                                    C.Acct as Acct, 
                                    C.AcctName as AcctName 
                            From    Contract C 
                            Join    ContractItem CI on C.ContNo = CI.ContNo
                            Where   (C.ContNo like '%' || ? || '%'
                                     or cast(CI.DocNo4 as text) like '%' || ? || '%'
                                     or cast(CI.DocNo5 as text) like '%' || ? || '%'
                                     or C.Acct like '%' || ? || '%'
                                     or C.AcctName like '%' || ? || '%'
                                     or CI.ItemNo like '%' || ? || '%'
                                     or CI.Description like '%' || ? || '%')
                                     and CI.Status in (1, 6)
                            Order by C.ContNo
                            Limit 100";

            // One value per ? in the SQL, in order; adding or removing a LIKE clause means
            // changing this count to match.
            List<object> parameters = new List<object>();
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);

            var results = session.DBData.Query<OfflineSearchResult>(sql, parameters.ToArray()).ToList();
            foreach (var offlineResult in results)
            {
                // The helper may return null, and null results are skipped below.
                SearchResult result = searchHelper.BuildSearchResult(offlineResult.ContNo, offlineResult.Collection,
                    offlineResult.OHNC, offlineResult.Acct, offlineResult.AcctName, documentType);
                if (result != null)
                {
                    if (!Results.Any(x => x.Value == result.Value))
                    {
                        Results.Add(result);
                    }
                }
            }
        }
    }
}
