/*
 * Declares only an online test search from a Transaction, with no SearchResult builder, unlike
 * most of the sibling helpers.
 */
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;

public interface ITestSearchHelper
{
    List<SearchResult> SearchOnline(Transaction tran);
}
