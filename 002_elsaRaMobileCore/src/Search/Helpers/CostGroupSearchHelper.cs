/*
 * Maps the rows of a cost group search transaction to SearchResult entries. SearchOnline runs the
 * transaction through the session, reads the code and name columns from the first table, and
 * passes them to BuildSearchResult, which fills Value and Title.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using System.Data;

namespace elsaRa.Mobile.Core.Search.Helpers
{
    public class CostGroupSearchHelper : ICostGroupSearchHelper
    {
        private readonly ISession session;

        // Inject services which are needed
        public CostGroupSearchHelper(ISession session) {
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
            // An unsuccessful result leaves the list empty, and no rows are read.
            if (tablerows.Success == true) {
                foreach (DataRow dr in tablerows.Data.Tables[0].Rows) {
                    results.Add(BuildSearchResult(dr["Code"].ToString(), dr["Name"].ToString()));
                }
            }
            return results;
        }

        /// <summary>
        /// Builds the search result.
        /// </summary>
        /// <returns>The search result.</returns>
        /// <param name="groupCode">Group code.</param>
        /// <param name="name">Name.</param>
        public SearchResult BuildSearchResult(string groupCode, string name) {
            // The group code is formatted on its own first, and that result is then appended to
            // the name, so the title starts with the name and ends with the formatted code.
            var value1 = TextHelper.AppendDetails(string.Empty, true, string.Empty, groupCode);
            var title = TextHelper.AppendDetails(name, true, string.Empty, value1);
            // Both detail lines are set to empty strings, not left null.
            var details = string.Empty;
            var details2 = string.Empty;

            return new SearchResult {Value = groupCode, Title = title, Details = details, Details2 = details2};
        }
    }
}
