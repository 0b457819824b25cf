/*
 * Searches temporary composed subgroups. The base search controller drives the flow; this class
 * supplies the transaction type, the offline lookup, the web parameters and the caching of each
 * result and its details under its group code.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition
{
    public class ComposedSubGroupSearchController : MVVMSearchControllerBase<ComposedSubGroupSearchResult, ComposedSubGroupSearchResultDTO>, IMVVMController
    {
        public ComposedSubGroupSearchController(IAppServices session, Action<string> openDetailsActivity) : base(session, openDetailsActivity) { }

        public override TransactionType SearchTransactionType => TransactionType.SearchTemporaryComposedSubGroup;

        protected override IEnumerable<ComposedSubGroupSearchResult> GetItemsFromInternalDb(string searchText)
        {
            // Filters on the SearchText property, not on the searchText argument, with a substring
            // match on GroupCode.
            return session.DBData.GetTable<ComposedSubGroupSearchResult>().Where(a => a.GroupCode.Contains(SearchText));
        }

        protected override string GetDetailsData(ComposedSubGroupSearchResult selectedItem)
        {
            // Only the group code is handed to the details screen; SaveResult caches the full
            // details under that code.
            return selectedItem.GroupCode;
        }

        protected override string GetSerializedParameters()
        {
            // The search config is serialized separately and nested as a string, so the request is
            // JSON containing JSON.
            string serialisedAdvancedSearchConfig = JsonConvert.SerializeObject(session.MobileSystemOptions.GetSearchConfig());

            var parameter = new GetComposedItemSubGroupParameters
            {
                SearchText = SearchText,
                Depot = session.Depot,
                LanguageId = session.Userlicence.LanguageId,
                SerializedAdvancedSearchConfig = serialisedAdvancedSearchConfig
            };
            return JsonConvert.SerializeObject(parameter);
        }

        protected override void SaveResult(ComposedSubGroupSearchResultDTO webResult, List<ComposedSubGroupSearchResult> searchResults)
        {
            // The old row for this group code is deleted before saving, so repeated searches keep
            // one cached result per group.
            session.DBData.DeleteByFilter<ComposedSubGroupSearchResult>(a => a.GroupCode == webResult.SearchResult.GroupCode);
            session.DBData.Save(webResult.SearchResult);
            searchResults.Add(webResult.SearchResult);

            // Stale details for the group are removed before the new details are stored under the
            // details' group code.
            session.DBData.DeleteByFilter<SerializedData>(a => a.Identifier == webResult.SearchResult.GroupCode);
            var details = SerializedData.GetAData(webResult.ComposedSubGroupDetails.GroupCode, webResult.ComposedSubGroupDetails);

            session.DBData.Save(details);
        }
    }
}
