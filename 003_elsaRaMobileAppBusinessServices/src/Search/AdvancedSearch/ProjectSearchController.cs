/*
 * Searches projects, through a server transaction when the session is online or by filtering the
 * local Project table otherwise. Either way, Results is emptied first and the completion event is
 * raised afterwards. The injected helper turns the server data, or each local project's number,
 * account, account name and description, into a SearchResult.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
    public class ProjectSearchController : AdvancedSearchControllerBase
    {
        private const int ResultCount = 200;
        private readonly IProjectSearchHelper searchHelper;

        public ProjectSearchController(IAppServices session, IProjectSearchHelper searchHelper) : base(session)
        {
            this.searchHelper = searchHelper ?? throw new NullReferenceException(nameof(searchHelper));
        }

        public override void Search(string searchText)
        {
            Results = new List<SearchResult>();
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
            var t = new Transaction(TransactionType.SearchForProject);
            t.Parameters.Add(ParameterType.SearchText, searchText);

            var results = searchHelper.SearchOnline(t);
            // Server results are appended as returned, with no filtering or cap here.
            Results.AddRange(results);
        }

        private void SearchOffline(string searchText)
        {
            // A project matches when the search text appears inside its project number, account,
            // account name or description. No ordering or cap is applied, so every matching
            // project is returned.
            var local = session.DBData.GetTable<CommonData.Models.Project>().Where(p =>
                p.ProjectNo.Contains(searchText) || p.Acct.Contains(searchText) ||
                p.AcctName.Contains(searchText) || p.Description.Contains(searchText));

            foreach (var project in local)
            {
                // Each local project becomes one result; nothing here removes duplicates.
                SearchResult result = searchHelper.BuildSearchResult(project.ProjectNo, project.Acct, project.AcctName, project.Description);
                Results.Add(result);
            }
        }
    }
}
