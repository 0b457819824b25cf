/*
 * Searches test definitions and fills Results, then raises completion. When the session is online
 * it builds a legacy Transaction and hands it to the injected helper, and its rows are appended as
 * returned. Offline it filters the local TestDefinition table directly.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
    public class TestSearchController : AdvancedSearchControllerBase
    {
        private readonly ITestSearchHelper searchHelper;
        public TestSearchController(IAppServices session, ITestSearchHelper searchHelper) : base(session)
        {
            this.searchHelper = searchHelper ?? throw new NullReferenceException(nameof(searchHelper));
        }

        public bool MandatoryInspection { get; set; }

        public override void Search(string searchText)
        {
            // Results is rebuilt on every search so rows from an earlier search never carry over.
            Results = new System.Collections.Generic.List<SearchResult>();

            if (session.Online)
            {
                SearchOnline(searchText);
            }
            else
            {
                SearchOffline(searchText);
            }

            RaiseSearchComplete();
        }

        private void SearchOnline(string searchText)
        {
            var searchParams = new Transaction(TransactionType.GetTestDefinitions);
            searchParams.Parameters.Add(ParameterType.Search, searchText);
            // A language id is sent only when multi-language item descriptions are enabled, and
            // otherwise an empty string is sent.
            searchParams.Parameters.Add(ParameterType.LanguageId, session.SystemOptions.UseMultiLanguageItemDescriptions ? session.Userlicence.LanguageId : string.Empty);
            searchParams.Parameters.Add(ParameterType.MandatoryInspectionRequired, MandatoryInspection);

            var searchResults = searchHelper.SearchOnline(searchParams);

            Results.AddRange(searchResults);
        }

        private void SearchOffline(string searchText)
        {
            var testDefinitionTable = session.DBData.GetTable<TestDefinition>();

            // This matches code or title by substring and requires MandatoryInspection to equal
            // the property exactly. So false returns only definitions without mandatory
            // inspection, not all of them. At most 100 are taken, in table order.
            foreach (var testDefinition in testDefinitionTable.Where(x => (x.Code.Contains(searchText) || x.Title.Contains(searchText)) && x.MandatoryInspection == MandatoryInspection).Take(100))
            {
                var value = testDefinition.Code;
                // For example, code "T1" with title "Load test" displays as "T1 - Load test",
                // while Value stays "T1".
                var title = testDefinition.Code + " - " + testDefinition.Title;
                Results.Add(new SearchResult { Value = value, Title = title });
            }
        }
    }
}
