/*
 * Declares an online proof-of-delivery search scoped by ProofOfDel.ProofOfDelType, and a
 * SearchResult builder. Its document number is a long and its document date a DateTime, unlike the
 * string fields of the other builders.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;

public interface IPODSearchHelper
{
    List<SearchResult> SearchOnline(Transaction tran, ProofOfDel.ProofOfDelType podType);
    
    SearchResult BuildSearchResult(
        long docNo,
        DateTime docDate,
        string acct,
        string acctName,
        string postcode,
        string contNo
    );
}
