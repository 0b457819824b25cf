/*
 * Builds SearchResult entries for the sales orders a transaction finds. SearchOnline runs the
 * transaction through the session and reads the order number, account and delivery columns from
 * the first table. It passes them to BuildSearchResult, which builds a title, a delivery detail
 * line and an order line with TextHelper.AppendDetails.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using System.Data;

namespace elsaRa.Mobile.Core.Search.Helpers
{
    public class SalesOrderSearchHelper : ISalesOrderSearchHelper
    {
        private readonly ISession session;

        // Inject services which are needed
        public SalesOrderSearchHelper(ISession session) {
            this.session = session;
        }

        /// <summary>
        /// Executes the transaction returning valid responses to build the list of SearchResults.
        /// </summary>
        /// <returns>The SearchResult list.</returns>
        /// <param name="tran">Transaction.</param>
        public List<SearchResult> SearchOnline (Transaction tran)
        {
            var tablerows = session.ExecuteTransaction (tran);
            var results = new List<SearchResult>();
            // A failed result returns an empty list, because the first table is read only on
            // success.
            if (tablerows.Success == true) {
                foreach (DataRow dr in tablerows.Data.Tables[0].Rows) {
                    // Columns are read by name, so a missing column throws from the DataRow
                    // indexer, while database nulls become empty strings.
                    results.Add(BuildSearchResult(dr["OrdNo"].ToString(), dr["Acct"].ToString(), dr["AcctName"].ToString(),
                        dr["DelName"].ToString(), dr["DelPCode"].ToString(), dr["DelCont"].ToString()));
                }
            }
            return results;
        }

        /// <summary>
        /// Builds the search result.
        /// </summary>
        /// <returns>The search result.</returns>
        /// <param name="orderNo">Order no.</param>
        /// <param name="acct">Acct.</param>
        /// <param name="acctName">Acct name.</param>
        /// <param name="addressName">Address name.</param>
        /// <param name="postcode">Postcode.</param>
        /// <param name="contactName">Contact name.</param>
        public SearchResult BuildSearchResult(string orderNo, string acct, string acctName,
                                                         string addressName, string postcode, string contactName) {
            // The account name goes first and the account second, with each call feeding the
            // previous text into the next.
            var title = TextHelper.AppendDetails(string.Empty, false, string.Empty, acctName);
            title = TextHelper.AppendDetails(title, true, string.Empty, acct);
        
            // The detail line collects the delivery name, postcode and contact in that order.
            var details = TextHelper.AppendDetails(string.Empty, true, string.Empty, addressName);
            details = TextHelper.AppendDetails(details, true, string.Empty, postcode);
            details = TextHelper.AppendDetails(details, true, string.Empty, contactName);

            // Unlike the other lines, the label is joined to the number before the call and the
            // label argument is left empty, so the value passed in always holds Strings.Contract
            // followed by a space.
            var details2 = TextHelper.AppendDetails(string.Empty, false, string.Empty, Strings.Contract + " " + orderNo);

            return new SearchResult {Value = orderNo, Title = title, Details = details, Details2 = details2};
        }
    }
}
