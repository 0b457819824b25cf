/*
 * Searches proof-of-delivery documents of one type, either through a server transaction or,
 * offline, through SQL on the local contract and order tables. Search empties Results, picks a
 * path from session.Online, then raises the completion event. Offline, contracts are always
 * searched, and orders are added only for delivery PODs in the offline-sales product; the merged
 * list is then sorted by Value and cut to 100. The injected helper builds every SearchResult from
 * raw fields. Online results are appended exactly as the helper returns them, with no filtering,
 * ordering or cap here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.CommonData.Enums;
using static elsaRa.Mobile.CommonData.Enums.MobileOptions;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.AppBusinessServices.Interfaces;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
    public class PODSearchController : AdvancedSearchControllerBase
    {
        private const int ResultCount = 200;
        private readonly ProofOfDelType podType;
        private readonly IPODSearchHelper searchHelper;

        public PODSearchController(IAppServices session, ProofOfDelType podType, IPODSearchHelper searchHelper) : base(session)
        {
            this.podType = podType;
            this.searchHelper = searchHelper ?? throw new NullReferenceException(nameof(searchHelper));
        }

        public override void Search(string searchText)
        {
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
            var t = new Transaction(TransactionType.SearchForPOD);
            // The POD type is sent as its integer value.
            t.Parameters.Add(ParameterType.ProofOfDelType, (int)podType);
            t.Parameters.Add(ParameterType.SearchText, searchText);
            // The user's language id is sent only when multi-language item descriptions are
            // enabled; otherwise an empty string goes in its place.
            t.Parameters.Add(ParameterType.LanguageId, session.SystemOptions.UseMultiLanguageItemDescriptions ? session.Userlicence.LanguageId : string.Empty);

            // The logged-in depot is always sent; the next parameter tells the server whether to
            // restrict results to it.
            t.Parameters.Add(ParameterType.Depot, session.Depot);
            // When DontFilterPODByDepot is set, this parameter is true.
            t.Parameters.Add(ParameterType.ShowPODsWhichBelongToOtherDepots, session.MobileSystemOptions.DontFilterPODByDepot);

            var results = searchHelper.SearchOnline(t, podType);
            Results.AddRange(results);
        }

        /// <summary>
        /// One row shape for both offline queries. The orders query aliases its columns (DelPcode
        /// as DelPostcode, OrderNo as ContNo, empty collection fields) so this class can hold its
        /// rows too.
        /// </summary>
        class OfflineSearchResult
        {
            public long DocNo { get; set; }

            public DateTime DocDate { get; set; }

            public string Acct { get; set; }

            public string AcctName { get; set; }

            public string DelName { get; set; }

            public string DelPostcode { get; set; }

            public string CollName { get; set; }

            public string CollPostcode { get; set; }

            public string ContNo { get; set; }
        }

        private void SearchOffline(string searchText)
        {
            SearchOfflineContracts(searchText);
            // The orders query reads only the delivery document columns, so orders are searched
            // only for delivery PODs and only in the offline-sales product.
            if (podType == ProofOfDelType.Delivery && session.AppSettings.ProductType == ElsaRaProductVersionEnum.OfflineSales)
            {
                SearchOfflineOrders(searchText);
            }

            // The sort and cap run after both queries, so the 100 limit covers the merged list;
            // for example, 80 contract matches and 50 order matches leave the first 100 by Value.
            Results = Results.OrderBy(x => x.Value).Take(100).ToList();
        }

        private void SearchOfflineContracts(string searchText)
        {
            // {DocNo} and {DocDate} are placeholders that the switch below fills with the column
            // pair for the POD type. Each of the six ? values matches the search text anywhere in
            // its field, and the document number is cast to text for substring matching. Rows with
            // a zero document number are excluded. Only documents dated from three days before
            // today up to, but not including, three days after are returned. No row limit is set
            // here, because SearchOffline applies the cap.
            var sql = @"Select   Distinct
                                    CI.{DocNo} as DocNo,
                                    CI.{DocDate} as DocDate,
                                    C.Acct,
                                    C.AcctName,
                                    C.DelName,
                                    C.DelName,
                                    C.DelPostcode,
                                    C.CollName,
                                    C.CollPostcode,
                                    C.ContNo
                            From    Contract C
                            Join    ContractItem CI on C.ContNo = CI.ContNo
                            Where   (cast(CI.{DocNo} as text) like '%' || ? || '%'
                                    or C.Acct  like '%' || ? || '%'
                                    or C.AcctName like '%' || ? || '%'
                                    or C.ContNo like '%' || ? || '%'
                                    or CI.ItemNo like '%' || ? || '%'
                                    or CI.Description like '%' || ? || '%')
                                    and CI.{DocNo} <> 0
                                    and CI.{DocDate} >= date('now', '-3 day')
                                    and CI.{DocDate} < date('now', '+3 day')";

            // Delivery uses DocNo2/DocDate2, collection uses DocNo4/DocDate4 and exchange uses
            // DocNo5/DocDate5. A type with no case here leaves the placeholders in the SQL text.
            switch (podType)
            {
                case ProofOfDelType.Delivery:
                    sql = sql.Replace("{DocNo}", "DocNo2");
                    sql = sql.Replace("{DocDate}", "DocDate2");
                    break;

                case ProofOfDelType.Collection:
                    sql = sql.Replace("{DocNo}", "DocNo4");
                    sql = sql.Replace("{DocDate}", "DocDate4");
                    break;

                case ProofOfDelType.Exchange:
                    sql = sql.Replace("{DocNo}", "DocNo5");
                    sql = sql.Replace("{DocDate}", "DocDate5");
                    break;
            }

            // Six values, one per ? in order; the count must change whenever the WHERE clause
            // gains or loses a LIKE.
            var parameters = new List<object>();
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);

            var results = session.DBData.Query<OfflineSearchResult>(sql, parameters.ToArray()).ToList();
            foreach (var result in results)
            {
                // Collection and exchange results show the collection postcode when one is stored
                // and fall back to the delivery postcode otherwise; deliveries always show the
                // delivery postcode.
                string postcode = result.DelPostcode;
                if (podType != ProofOfDelType.Delivery && !string.IsNullOrEmpty(result.CollPostcode))
                {
                    postcode = result.CollPostcode;
                }

                SearchResult bfResult = searchHelper.BuildSearchResult(result.DocNo, result.DocDate, result.Acct,
                    result.AcctName, postcode, result.ContNo);
                // Each built result is added as returned; nothing in the offline path removes
                // duplicate Values.
                Results.Add(bfResult);
            }
        }

        private void SearchOfflineOrders(string searchText)
        {
            // Same row shape as the contracts query, but fixed to the delivery columns
            // DocNo2/DocDate2, with the order number in the ContNo slot. [Order] is bracketed
            // because ORDER is an SQL keyword. The zero-number exclusion and the six-day date
            // window match the contracts query.
            var sql = @"Select   Distinct
                                    SI.DocNo2 as DocNo,
                                    SI.DocDate2 as DocDate,
                                    S.Acct,
                                    S.AcctName,
                                    S.DelName,
                                    S.DelName,
                                    S.DelPcode as DelPostcode,
                                    '' as CollName,
                                    '' as CollPostcode,
                                    S.OrderNo as ContNo
                            From    [Order] S
                            Join    OrderItem SI on S.OrderNo = SI.OrderNo
                            Where   (cast(SI.DocNo2 as text) like '%' || ? || '%'
                                    or S.Acct  like '%' || ? || '%'
                                    or S.AcctName like '%' || ? || '%'
                                    or S.OrderNo like '%' || ? || '%'
                                    or SI.ItemNo like '%' || ? || '%'
                                    or SI.Description like '%' || ? || '%')
                                    and SI.DocNo2 <> 0
                                    and SI.DocDate2 >= date('now', '-3 day')
                                    and SI.DocDate2 < date('now', '+3 day')";

            // Six values, one per ? in order, as in the contracts query.
            var parameters = new List<object>();
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);
            parameters.Add(searchText);

            var results = session.DBData.Query<OfflineSearchResult>(sql, parameters.ToArray()).ToList();
            foreach (var result in results)
            {
                // Orders carry no collection postcode, so the delivery postcode is always shown.
                SearchResult bfResult = searchHelper.BuildSearchResult(result.DocNo, result.DocDate, result.Acct, result.AcctName, result.DelPostcode, result.ContNo);
                Results.Add(bfResult);
            }
        }
    }
}
