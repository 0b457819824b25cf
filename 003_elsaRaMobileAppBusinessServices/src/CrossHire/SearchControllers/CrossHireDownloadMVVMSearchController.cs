/*
 * Downloads every cross-hire search result in one CrossHireDown transaction and hands the
 * deserialized list to the data database's Flush.
 */
using System;
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.CrossHire.SearchControllers
{
    public class CrossHireDownloadMVVMSearchController
    {
        readonly IAppServices session;

        public CrossHireDownloadMVVMSearchController(IAppServices session)
        {
            // A null session throws when the object is built rather than on the first download.
            this.session = session ?? throw new NullReferenceException(nameof(session));
        }

        public void DownloadCrossHires()
        {
            // The transaction takes no parameters, and its DataString is read as a JSON array of
            // search results.
            string jsonString = session.ExecuteTransaction(TransactionType.CrossHireDown, string.Empty).DataString;
            List<CrossHireSearchResult> items = JsonConvert.DeserializeObject<List<CrossHireSearchResult>>(jsonString);
            session.DBData.Flush(items);
        }
    }
}
