/*
 * Converts the rows of a project search transaction into SearchResult entries. SearchOnline runs
 * the transaction through the session and reads the project number, account, account name and
 * description from the first table. It hands them to BuildSearchResult, which builds the display
 * strings with TextHelper.AppendDetails.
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
    public class ProjectSearchHelper : IProjectSearchHelper
    {
        private readonly ISession session;

        // Inject services which are needed
        public ProjectSearchHelper(ISession session) {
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
            // When the result is not successful, the loop is skipped and an empty list comes back.
            if (tablerows.Success == true) {
                foreach (DataRow dr in tablerows.Data.Tables[0].Rows) {
                    results.Add(BuildSearchResult(dr["ProjNo"].ToString(), dr["Acct"].ToString(), dr["AcctName"].ToString(), dr["Descr"].ToString()));
                }
            }
            return results;
        }

        /// <summary>
        /// Builds the search result.
        /// </summary>
        /// <returns>The search result.</returns>
        /// <param name="projectNo">Project no.</param>
        /// <param name="acct">Acct.</param>
        /// <param name="acctName">Acct name.</param>
        /// <param name="description">Description.</param>
        public SearchResult BuildSearchResult(string projectNo, string acct, string acctName, string description) {
            // The title is built from the account and then the account name, with each call taking
            // the text built so far.
            var title = TextHelper.AppendDetails(string.Empty, true, string.Empty, acct);
            title = TextHelper.AppendDetails(title, true, string.Empty, acctName);
            // The account is used again here, after the description, so it shows in both the title
            // and the first detail line.
            var details = TextHelper.AppendDetails(string.Empty, false, string.Empty, description);
            details = TextHelper.AppendDetails(details, true, string.Empty, acct);
            // The second detail line holds only the project number, which is also the Value.
            var details2 = TextHelper.AppendDetails(string.Empty, false, string.Empty, projectNo);

            return new SearchResult {Value = projectNo, Title = title, Details = details, Details2 = details2};
        }
    }
}
