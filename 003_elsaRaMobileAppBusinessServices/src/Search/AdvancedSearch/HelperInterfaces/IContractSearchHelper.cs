/*
 * Declares an online contract search from a Transaction and a builder that makes one SearchResult
 * from eight string fields. Because every field is a string, the compiler cannot catch arguments
 * passed in the wrong order.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;

public interface IContractSearchHelper
{
    List<SearchResult> SearchOnline(Transaction tran);

    SearchResult BuildSearchResult(
        string contNo,
        string contName,
        string acct,
        string acctName,
        string addressName,
        string postCode,
        string contractName,
        string theirRef
    );
}
