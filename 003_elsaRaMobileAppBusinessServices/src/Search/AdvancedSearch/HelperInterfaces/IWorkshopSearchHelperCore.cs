/*
 * Declares an online workshop search whose results use the nested
 * WorkshopSearchHelper.WorkshopSearchResult type rather than SearchResult.
 */
using elsaRa.Mobile.AppBusinessServices.Search.Workshop;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;


public interface IWorkshopSearchHelperCore

{
    List<WorkshopSearchHelper.WorkshopSearchResult> SearchOnline(Transaction tran);
}
