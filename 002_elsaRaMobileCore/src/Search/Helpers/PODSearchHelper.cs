/*
 * Builds proof of delivery search results from a transaction's first table. SearchOnline runs the
 * transaction through the session, converts the document number and date, and picks a postcode
 * that depends on the proof type. It passes these values to BuildSearchResult, which formats a
 * title, a detail line and a contract line. Values are read one row at a time, and nothing is kept
 * between calls.
 */
using System.Collections.Generic;
using static elsaRa.Mobile.AppBusinessServices.Models.ProofOfDel;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using System.Data;
using System;

namespace elsaRa.Mobile.Core.Search.Helpers
{
    public class PODSearchHelper : IPODSearchHelper
    {
        private readonly ISession session;

        // Inject services which are needed
        public PODSearchHelper(ISession session) {
            this.session = session;
        }

        /// <summary>
        /// Executes the transaction returning valid responses to build the list of SearchResults.
        /// </summary>
        /// <returns>The SearchResult list.</returns>
        /// <param name="tran">Transaction.</param>
        /// <param name="podType">Pod type.</param>
        public List<SearchResult> SearchOnline (Transaction tran, ProofOfDelType podType)
        {
            var tablerows = session.ExecuteTransaction (tran);
            var results = new List<SearchResult>();
            if (tablerows.Success == true) {
                foreach (DataRow dr in tablerows.Data.Tables[0].Rows) {
                    // DocNo and DocDate go through Convert, so each must hold a value that
                    // converts to long and DateTime; otherwise the conversion throws and no list
                    // is returned.
                    long docNo = Convert.ToInt64(dr["DocNo"]);
                    DateTime docDate = Convert.ToDateTime(dr["DocDate"]);
                    string acct = dr["Acct"].ToString();
                    string acctName = dr["AcctName"].ToString();
                    string conNo = dr["ContNo"].ToString();
                    string postcode = dr["DelPCode"].ToString();
                    // The delivery postcode is the default, and for any type other than Delivery a
                    // non-empty collection postcode replaces it. For example, with a collection
                    // type, DelPCode "A1" and an empty CollPCode, "A1" is kept.
                    if (podType != ProofOfDelType.Delivery && !string.IsNullOrEmpty(dr["CollPCode"].ToString())) {
                        postcode = dr["CollPCode"].ToString();
                    }
                    results.Add(BuildSearchResult(docNo, docDate, acct, acctName, postcode, conNo));
                }
            }
            return results;
        }

        /// <summary>
        /// Builds the search result.
        /// </summary>
        /// <returns>The search result.</returns>
        /// <param name="docNo">Document no.</param>
        /// <param name="docDate">Document date.</param>
        /// <param name="acct">Acct.</param>
        /// <param name="acctName">Acct name.</param>
        /// <param name="postcode">Postcode.</param>
        /// <param name="contNo">Cont no.</param>
        public SearchResult BuildSearchResult(long docNo, DateTime docDate, string acct, string acctName, string postcode, string contNo) {
            // The date part uses ToShortDateString, so its format follows the current culture.
            var title = string.Format ("{0} - {1}", docNo, docDate.ToShortDateString ());
            // This is plain concatenation with no empty checks: acct "X1", name "Name" and
            // postcode "P1" give "X1 Name - P1", and empty values still leave their separators.
            var details = acct + " " + acctName + " - " + postcode;
            var details2 = TextHelper.AppendDetails(string.Empty, true, Strings.Contract, contNo);
            // The Value handed back is the document number as text, not the contract number.
            return new SearchResult {Value = docNo.ToString(), Title = title, Details = details, Details2 = details2};
        }
    }
}
