/*
 * Supplies service type lists either from the server or from the local ServiceType table,
 * depending on session.Online. Online lookups send the search text, the session depot and a
 * download flag in one GetServiceTypes transaction. DownloadServiceTypes uses that path with empty
 * text and the flag set, then passes the result to DBData.BulkSave.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public class ServiceTypeSearchHelper
    {
        private readonly IAppServices session;

        public ServiceTypeSearchHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// Offline, itemNumber is ignored and every stored service type is returned.
        /// </summary>
        public List<ServiceType> GetServiceTypes(string itemNumber)
        {
            return !session.Online ? SearchOffline() : SearchOnline(itemNumber);
        }

        /// <summary>
        /// Runs without an Online check. If the call fails, SearchOnline yields an empty list, so
        /// BulkSave receives an empty list rather than null.
        /// </summary>
        public void DownloadServiceTypes()
        {
            List<ServiceType> list = SearchOnline(string.Empty, true);
            session.DBData.BulkSave(list);
        }

        private List<ServiceType> SearchOnline(string itemNo, bool download = false)
        {
            List<ServiceType> searchList = null;
            ServiceTypesSearchParameters parameters = new ServiceTypesSearchParameters()
            {
                SearchText = itemNo,
                Depot = session.Depot,
                Download = download
            };

            var results = session.ExecuteTransaction(TransactionType.GetServiceTypes, parameters);
            if (results.Success && results.DataString != null)
                searchList = JsonConvert.DeserializeObject<List<ServiceType>>(results.DataString);
            // Never returns null: a failed call or a null DataString gives an empty list.
            return searchList ?? new List<ServiceType>();
        }

        private List<ServiceType> SearchOffline()
        {
            return session.DBData.GetTable<ServiceType>().ToList();
        }
    }
}
