/*
 * Turns the rows of a contract search transaction into SearchResult entries for display.
 * SearchOnline runs the transaction through the injected session and walks the first table of the
 * returned data. It hands each row's columns to BuildSearchResult, which builds the title and two
 * detail lines with TextHelper.AppendDetails. The session is the only state the class keeps, and
 * it is also read for each row to decide whether a contract name is shown.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using ElsaRaTranResult = elsaRa.Mobile.Core.MobileWorkingService.ElsaRaTranResult;
using System.Data;

namespace elsaRa.Mobile.Core.Search.Helpers
{
    public class ContractSearchHelper : IContractSearchHelper
    {
        /// <summary>
        /// Set once in the constructor and used both to run the transaction and to check IsOffice
        /// for each row.
        /// </summary>
        private readonly ISession session;

        // Inject services which are needed
        public ContractSearchHelper(ISession session) {
            this.session = session;
        }

        /// <summary>
        /// Executes the transaction returning valid responses to build the list of SearchResults.
        /// </summary>
        /// <returns>The SearchResult list.</returns>
        /// <param name="tran">Transaction.</param>
        public List<SearchResult> SearchOnline(Transaction tran)
        {
            ElsaRaTranResult tablerows = session.ExecuteTransaction (tran);
            var results = new List<SearchResult>();
            // Any result other than success skips the loop, so a failed call returns an empty list
            // rather than null.
            if (tablerows.Success == true) {
                foreach (DataRow dr in tablerows.Data.Tables[0].Rows) {
                    // The contract name reaches the second detail line only in an office session;
                    // otherwise an empty string is passed in its place.
                    var localName = session.IsOffice ? dr["ContName"].ToString() : string.Empty;
                    // Columns are read by name, so a missing column makes the DataRow indexer
                    // throw, while a database null becomes an empty string through ToString.
                    results.Add(BuildSearchResult(dr["ContNo"].ToString(), localName, dr["Acct"].ToString(), dr["AcctName"].ToString(),
                        dr["DelName"].ToString(), dr["DelPCode"].ToString(), dr["DelCont"].ToString(), dr["TheirRef"].ToString()));
                }
            }
            return results;
        }

        /// <summary>
        /// Builds the search result.
        /// </summary>
        /// <returns>The search result.</returns>
        /// <param name="contNo">Cont no.</param>
        /// <param name="contName">Cont name.</param>
        /// <param name="acct">Acct.</param>
        /// <param name="acctName">Acct name.</param>
        /// <param name="addressName">Address name.</param>
        /// <param name="postcode">Postcode.</param>
        /// <param name="contactName">Contact name.</param>
        /// <param name="theirRef">Their reference.</param>
        public SearchResult BuildSearchResult(string contNo, string contName, string acct, string acctName,
                                                         string addressName, string postcode, string contactName, string theirRef) {
            // Each AppendDetails call receives the text built so far as its first argument, so the
            // order of the calls sets the order of the parts: account name, then account.
            var title = TextHelper.AppendDetails(string.Empty, false, string.Empty, acctName);
            title = TextHelper.AppendDetails(title, true, string.Empty, acct);
        
            var details = TextHelper.AppendDetails(string.Empty, true, string.Empty, addressName);
            details = TextHelper.AppendDetails(details, true, string.Empty, postcode);
            details = TextHelper.AppendDetails(details, true, string.Empty, contactName);
            details = TextHelper.AppendDetails(details, true, string.Empty, theirRef);

            // The second detail line starts from the contract number, labelled with
            // Strings.Contract, and then takes the contract name, which is empty outside office
            // sessions.
            var details2 = TextHelper.AppendDetails(string.Empty, false, Strings.Contract, contNo);
            details2 = TextHelper.AppendDetails(details2, false, string.Empty, contName);

            return new SearchResult {Value = contNo, Title = title, Details = details, Details2 = details2};
        }
    }
}
