/*
 * Declares an online sales order search from a Transaction and a builder that makes a SearchResult
 * from six strings, inside a block-scoped namespace.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces
{
    public interface ISalesOrderSearchHelper
    {
        List<SearchResult> SearchOnline(Transaction tran);
        SearchResult BuildSearchResult(
            string orderNo,
            string acct,
            string acctName,
            string addressName,
            string postcode,
            string contactName
        );
    }
}
