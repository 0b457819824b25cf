/*
 * Searches test definitions by code or title, querying the backend when the session is online and
 * the local TestDefinition table when it is offline. Both paths return a list of code and title
 * pairs rather than null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public class TestSearchHelper
    {
        private readonly IAppServices session;

        public TestSearchHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public List<TestCodeSearchResult> Search(string testCode)
        {
            // The online flag is read on each call, so the same helper can use a different source
            // as connectivity changes.
            if(!session.Online)
            {
                return SearchOffline(testCode);
            }
            return SearchOnline(testCode);
        }

        private List<TestCodeSearchResult> SearchOffline(string searchText)
        {
            // Keeps a definition when the search text occurs in either its code or its title, and
            // copies only those two fields into each result.
            var results = session.DBData.GetTable<TestDefinition>().Where(a => a.Code.Contains(searchText) || a.Title.Contains(searchText)).Select(a => new TestCodeSearchResult()
            {
                Code = a.Code,
                Title = a.Title,
            });
            return results.ToList();
        }

        private List<TestCodeSearchResult> SearchOnline(string searchText)
        {
            List<TestCodeSearchResult> results = null;

            var parameters = new TextSearchParameter()
            {
                SearchText = searchText
            };
            JSONResult result = this.session.ExecuteTransaction(TransactionType.TestCodeSearch, parameters);
            if (result.Success)
            {
                results = JsonConvert.DeserializeObject<List<TestCodeSearchResult>>(result.DataString);
            }

            // A failed transaction leaves results null, so this falls back to an empty list for
            // callers.
            return results ?? new List<TestCodeSearchResult>();
        }
    }
}
