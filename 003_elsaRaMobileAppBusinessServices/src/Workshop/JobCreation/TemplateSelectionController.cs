/*
 * Searches workshop job templates, stores the matches in the base class's Results and then signals
 * that the search is complete. When the session is online, the search text goes to a server
 * transaction and the returned JSON list becomes Results without further filtering. When offline,
 * a cached JSON list stored under the result type's name is loaded and filtered locally. Search
 * raises completion after either path, but an exception from the online path skips it.
 */
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation
{
    public class TemplateSelectionController : AppServicesSearchControllerBase<WorkshopJobTemplateSearchResult>
    {
        private readonly TestSearchHelper searchHelper;
        public TemplateSelectionController(IAppServices session) : base(session)
        {
            this.searchHelper = new TestSearchHelper(session);
        }        

        public override void Search(string searchText)
        {
            if (this.session.Online)
            {
                this.GetWorkshopTemplatesSelectionOnline(searchText);
            }
            else
            {
                this.GetWorkshopTemplatesSelectionOffline(searchText);
            }

            this.RaiseSearchComplete();
        }

        private void GetWorkshopTemplatesSelectionOffline(string searchText)
        {
            // The cache row is found by the result type's name, and SingleOrDefault throws if more
            // than one row has that identifier.
            SerializedData existingData = this.session.DBData
                .GetTable<SerializedData>()
                .SingleOrDefault(a => a.Identifier == (nameof(WorkshopJobTemplateSearchResult)));

            if(existingData == null)
            {
                this.Results = new List<WorkshopJobTemplateSearchResult>();
                return;
            }

            List<WorkshopJobTemplateSearchResult> resultSet = 
                JsonConvert.DeserializeObject<List<WorkshopJobTemplateSearchResult>>(existingData?.Data) ?? new List<WorkshopJobTemplateSearchResult>();

            // Matching is a case-sensitive substring test on either the description or the job
            // number, so "pump" matches "Fit pump" but not "Fit Pump". Empty search text matches
            // every entry.
            this.Results = resultSet
                .Where(a => a.JobDesc.Contains(searchText) || a.JobNo.Contains(searchText))
                .ToList();
            
        }

        private void GetWorkshopTemplatesSelectionOnline(string searchText)
        {
            TextSearchParameter parameter = new TextSearchParameter
            {
                SearchText = searchText
            };

            JSONResult serializedResults = (this.session as ITransactionManager).ExecuteTransaction(TransactionType.WorkshopGetActiveJobTemplates, parameter);

            // A failed transaction throws here, so Results keeps its earlier value and the
            // RaiseSearchComplete call in Search is never reached.
            if (!serializedResults.Success)
            {
                throw new Exception("Failed to get job templates");
            }

            List<WorkshopJobTemplateSearchResult> resultList = JsonConvert.DeserializeObject<List<WorkshopJobTemplateSearchResult>>(serializedResults.DataString);
            this.Results = resultList;
        }
    }
}
