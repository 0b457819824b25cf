/*
 * Declares an online off-hire search filtered by OffhireTypeEnum and a builder that makes a
 * SearchResult from five strings and the same document type enum.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;

public interface IOffHireSearchHelper
{
    List<SearchResult> SearchOnline(Transaction tran, OffhireTypeEnum documentType);

    SearchResult BuildSearchResult(string contNo,
        string collection,
        string ohnc,
        string acct,
        string acctName,
        OffhireTypeEnum documentType);
}
