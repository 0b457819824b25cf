/*
 * Lists test definitions from a search transaction as SearchResult entries. SearchOnline runs the
 * transaction through the session and reads the table named by TableNames.TestDef, not the first
 * table, building each entry inline.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using System.Data;

namespace elsaRa.Mobile.Core.Search.Helpers
{
    public class TestSearchHelper : ITestSearchHelper
    {
        private readonly ISession session;

        // Inject services which are needed
        public TestSearchHelper(ISession session) {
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
            if (tablerows.Success == true) {
                // The table is looked up by name, so the returned data must contain the table
                // named TableNames.TestDef for any rows to be read.
                foreach (DataRow dr in tablerows.Data.Tables[TableNames.TestDef].Rows) {
                    var value = dr["Code"].ToString();
                    // The title joins code and title as in "C1 - Name". Only Value and Title are
                    // set, and the detail lines are left unassigned.
                    var title = string.Format ("{0} - {1}", value, dr["Title"]);
                    results.Add(new SearchResult{Value = value, Title = title});
                }
            }
            return results;
        }
    }
}
