using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.Common.Resources;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using System.Data;

namespace elsaRa.Mobile.Core.Search.Helpers
{
    public class OffHireSearchHelper : IOffHireSearchHelper
    {
        private readonly ISession session;

        // Inject services which are needed
        public OffHireSearchHelper(ISession session) {
            this.session = session;
        }

        /// <summary>
        /// Searches the search results using the given transaction - use documentType to filter the results.
        /// </summary>
        /// <returns>The searched list.</returns>
        /// <param name="tran">Transaction.</param>
        /// <param name="documentType">Document type.</param>
        public List<SearchResult> SearchOnline (Transaction tran, OffhireTypeEnum documentType)
        {
            var tablerows = session.ExecuteTransaction (tran);
            var results = new List<SearchResult>();
            // An unsuccessful transaction gives an empty list.
            if (tablerows.Success == true) {
                foreach (DataRow dr in tablerows.Data.Tables[0].Rows) {
                    // Rows filtered out by BuildSearchResult come back as null and are not added
                    // here. The list therefore holds no null entries.
                    var result = BuildSearchResult(dr["ContNo"].ToString(), dr["DocNo#4"].ToString(), dr["DocNo#5"].ToString(), dr["Acct"].ToString(), dr["AcctName"].ToString(), documentType);
                    if (result != null) {
                        results.Add(result);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Builds the search result.
        /// </summary>
        /// <returns>The search result.</returns>
        /// <param name="contNo">Cont no.</param>
        /// <param name="collection">Collection.</param>
        /// <param name="ohnc">Ohnc.</param>
        /// <param name="acct">Acct.</param>
        /// <param name="acctName">Acct name.</param>
        /// <param name="documentType">Document type.</param>
        public SearchResult BuildSearchResult (string contNo, string collection, string ohnc, string acct, string acctName, OffhireTypeEnum documentType)
        {
            // A document number of "0" means that row has no document of the requested kind. For
            // an Ohnc or Collection search, the row returns null instead of a result.
            if ((documentType == OffhireTypeEnum.Ohnc && ohnc == "0") ||
                (documentType == OffhireTypeEnum.Collection && collection == "0")) {
                return null; //document doesnt match filters
            }
            // A documentType not listed in the switch leaves Value and Title null, while Details
            // is still set.
            string value = null;
            string title = null;
            string details = acct + ": " + acctName;
            switch (documentType) {
                case OffhireTypeEnum.Contract:
                    value = contNo;
                    title = Strings.Contract + " " + contNo;
                    break;
                case OffhireTypeEnum.Collection:
                    value = collection;
                    // For a collection, the title shows the collection number first and then the
                    // contract in brackets. For example, collection 12 on contract 345 produces
                    // "Collection 12 (345)".
                    title = Strings.Collection + " " + collection + " (" + contNo + ")";
                    break;
                case OffhireTypeEnum.Ohnc:
                    value = ohnc;
                    title = Strings.OHNC + " " + ohnc + " (" + contNo + ")";
                    break;
            }
            return new SearchResult{ Value = value, Title = title, Details = details};
        }
    }
}
