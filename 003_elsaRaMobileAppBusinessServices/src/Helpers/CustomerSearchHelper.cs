/*
 * Searches customers by account code or name, from the server when online or from the local LookUp
 * table otherwise. It can also download the customer list into that table for offline use.
 * SearchOffline and DownloadCustomers map between CustomerSearchResult and LookUp field by field
 * in opposite directions. A field added to one mapping must also be added to the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.AppBusinessServices.Extensions;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using static elsaRa.Mobile.CommonData.Enums.StockItemEnums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using TransactionType = elsaRa.Mobile.CommonData.Enums.TransactionType;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public class CustomerSearchHelper
    {
        private readonly IAppServices session;

        public CustomerSearchHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public List<CommonData.Models.CustomerSearchResult> Search(string searchText)
        {
            if (!session.Online)
            {
                return this.SearchOffline(searchText);
            }

            return this.SearchOnline(searchText);
        }

        /// <summary>
        /// The session's depot is sent with the search text. A failed transaction, a null
        /// DataString or JSON that deserialises to null all give an empty list.
        /// </summary>
        private List<CommonData.Models.CustomerSearchResult> SearchOnline(string searchText)
        {
            List<CommonData.Models.CustomerSearchResult> data = null;
            var transParams = new TextSearchParameter { SearchText = searchText, DepotCode = session.Depot };
            var tranResult = this.session.ExecuteTransaction(TransactionType.TRANS_CUSTOMER_SEARCH, transParams);

            if (tranResult.Success && tranResult.DataString != null)
            {
                data = JsonConvert.DeserializeObject<List<CommonData.Models.CustomerSearchResult>>(tranResult.DataString);
            }

            return data ?? new List<CommonData.Models.CustomerSearchResult>();
        }

        /// <summary>
        /// Matches rows whose account or name contains the text, and no depot filter applies here.
        /// The first ToList runs the filter, so the projection is built in memory.
        /// </summary>
        private List<CommonData.Models.CustomerSearchResult> SearchOffline(string searchText)
        {
            return session.DBData.GetTable<LookUp>()
                .Where(a => a.ACCT.Contains(searchText) || a.NAME.Contains(searchText)).ToList()
                .Select(a => new CommonData.Models.CustomerSearchResult() 
                { Code = a.ACCT, Name = a.NAME, CustomerDefaultEmail = a.CustomerDefaultMobileEmail,ServiceDefaultEmail = a.ServiceDefaultMobileEmail })
                .ToList();
        }

        /// <summary>
        /// Runs whatever the session's online flag is and sends an empty string as the parameter.
        /// On success the reply is converted to LookUp rows and passed to Flush, while a failed
        /// transaction writes nothing. If the JSON deserialises to null, Flush receives null.
        /// </summary>
        public void DownloadCustomers()
        {
            List<CommonData.Models.CustomerSearchResult> data = null;

            var tranResult = session.ExecuteTransaction(TransactionType.TRANS_DOWNLOAD_CUSTOMERS, string.Empty);

            if (tranResult.Success)
            {
                data = JsonConvert.DeserializeObject<List<CommonData.Models.CustomerSearchResult>>(tranResult.DataString);
                session.DBData.Flush(data?.Select(c => new LookUp
                { ACCT = c.Code, NAME = c.Name, CustomerDefaultMobileEmail = c.CustomerDefaultEmail, ServiceDefaultMobileEmail = c.ServiceDefaultEmail })
                .ToList());
            }
        }
    }
}
