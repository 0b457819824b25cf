/*
 * Declares an online cost group search from a Transaction and a builder that makes a SearchResult
 * from a group code and a name.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;

public interface ICostGroupSearchHelper
{
    List<SearchResult> SearchOnline(Transaction tran);
    SearchResult BuildSearchResult(string groupCode, string name);
}
