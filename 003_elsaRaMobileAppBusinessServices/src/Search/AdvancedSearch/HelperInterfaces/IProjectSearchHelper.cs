/*
 * Declares an online project search from a Transaction and a builder that takes a project number,
 * account, account name and description.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;

public interface IProjectSearchHelper
{
    List<SearchResult> SearchOnline(Transaction tran);

    SearchResult BuildSearchResult(
        string projectNo,
        string acct,
        string acctName,
        string description
    );
}
