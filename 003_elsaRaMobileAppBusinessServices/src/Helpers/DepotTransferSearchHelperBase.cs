using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    /// <summary>
    /// Shared by the transfer search helpers: the session and the removal of cached transfer
    /// rows before a fresh copy from the server is inserted.
    /// </summary>
    public class DepotTransferSearchHelperBase
    {
        protected readonly IAppServices session;

        public DepotTransferSearchHelperBase(IAppServices session)
        {
            this.session = session;
        }

        /// <summary>
        /// Search the depot's transfers by transfer or reference number: online on the server,
        /// offline in the downloaded search results.
        /// </summary>
        /// <param name="searchText"></param>
        /// <param name="depot"></param>
        /// <returns></returns>
        public List<DepotTransferSearchResult> SearchForDepotTransfers(string searchText, string depot)
        {
            searchText = searchText ?? string.Empty;
            if (session.Online)
            {
                var parameters = new SearchForDepotTransferParameters { SearchText = searchText, Depot = depot };
                var result = session.ExecuteTransaction(TransactionType.SearchForDepotTransfer, parameters);
                if (result == null || !result.Success || string.IsNullOrWhiteSpace(result.DataString))
                {
                    return new List<DepotTransferSearchResult>();
                }
                return JsonConvert.DeserializeObject<List<DepotTransferSearchResult>>(result.DataString) ?? new List<DepotTransferSearchResult>();
            }

            return session.DBData.GetTable<DepotTransferSearchResult>()
                .Where(a => a.DepotFrom == depot)
                .ToList()
                .Where(a => (a.TransNo ?? string.Empty).Contains(searchText) || (a.RefNo ?? string.Empty).Contains(searchText))
                .ToList();
        }

        /// <summary>
        /// Delete the cached depot transfer header with RecId
        /// </summary>
        /// <param name="recId"></param>
        public void DeleteDepotTransfer(string recId)
        {
            session.DBData.DeleteByFilter<DepotTransfer>(a => a.RecId == recId);
        }

        /// <summary>
        /// Delete the cached depot transfer item with RecId
        /// </summary>
        /// <param name="recId"></param>
        public void DeleteDepotTransferItem(string recId)
        {
            session.DBData.DeleteByFilter<DepotTransferItem>(a => a.RecId == recId);
        }

        /// <summary>
        /// Delete the working copy of a depot transfer header saved under a controller state key
        /// </summary>
        /// <param name="stateKey"></param>
        public void DeleteDepotTransferByStateKey(string stateKey)
        {
            session.DBData.DeleteByFilter<DepotTransfer>(a => a.StateKey == stateKey);
        }

        /// <summary>
        /// Delete the working copy of a depot transfer item saved under a controller state key
        /// </summary>
        /// <param name="stateKey"></param>
        /// <param name="recId"></param>
        public void DeleteDepotTransferItemByStateKey(string stateKey, string recId)
        {
            session.DBData.DeleteByFilter<DepotTransferItem>(a => a.StateKey == stateKey && a.RecId == recId);
        }
    }
}
