/*
 * Lists items that are in service or repair, using a server transaction online and the local
 * service-record table offline. Offline, each matching record becomes a result through AddResult.
 * Outside the office build, ReplaceComponentItemsWithComposedItems then adds records for items
 * found through stock compositions and removes entries for their underlying component items; it
 * reads Results, so it must run after the records are added. AddResult builds each title from the
 * item number and description. It builds the two detail lines from the service state, quantity,
 * depot and test code, using wording from the injected text manager.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using static elsaRa.Mobile.CommonData.Models.StockItemServiceRecord;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
    public class ServiceRepairSearchController : AdvancedSearchControllerBase
    {
        private readonly IServiceRepairSearchTextManager textManager;

        public ServiceRepairSearchController(IAppServices session, IServiceRepairSearchTextManager textManager) : base(session)
        {
            this.textManager = textManager ?? throw new NullReferenceException("searchHelper");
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
            // The advanced search configuration travels to the server as JSON text inside the
            // parameters.
            var serializedAdvancedSearchConfig = JsonConvert.SerializeObject(session.MobileSystemOptions.GetSearchConfig());
            SearchForStockItemServiceRecordParameters parameters = new SearchForStockItemServiceRecordParameters()
            {
                SearchText = searchText,
                Depot = session.Depot,
                UseMultiLanguageItemDescriptions = session.SystemOptions.UseMultiLanguageItemDescriptions,
                LanguageId = session.Userlicence.LanguageId,
                SerializedAdvancedSearchConfig = serializedAdvancedSearchConfig,
                OnlyFindItemsFromLoggedInDepot = session.MobileSystemOptions.OnlyBookOutFromTheLoggedInDepot,
                AllowOnSiteRepair = session.MobileSystemOptions.AllowOnSiteRepair
            };

            // Results is replaced with the server's list only when the call succeeds and returns
            // data; otherwise the empty list set in Search remains.
            JSONResult result = session.ExecuteTransaction(TransactionType.SearchForStockItemServiceRecord, parameters);
            if (result.Success && result.DataString != null)
            {
                var returnedResults = JsonConvert.DeserializeObject<List<SearchResult>>(result.DataString);
                Results = returnedResults;
            }
        }

        private void SearchOffline(string searchText)
        {
            var serviceRecords = GetServiceRecordsFromInternalDB(searchText);
            foreach (var serviceRecord in serviceRecords)
            {
                // The record's type decides between repair and service wording in AddResult.
                var repair = serviceRecord.Type == ServiceTypeEnum.Repair;
                AddResult(serviceRecord.ItemNo, serviceRecord.SRDescription, repair, serviceRecord.Qty, serviceRecord.Depot, serviceRecord.TestCode, serviceRecord.InspRecId, serviceRecord.OnSite);
            }

            ReplaceComponentItemsWithComposedItems(searchText);
        }

        private List<StockItemServiceRecord> GetServiceRecordsFromInternalDB(string searchText)
        {
            var results = session.DBData.GetTable<StockItemServiceRecord>();
            var myDepot = session.Depot;

            // Matches the search text inside the item number, ordered by item number. When a depot
            // is logged in and the option to book out only from that depot is on, records from
            // other depots are dropped.
            results = results.Where(s => s.ItemNo.Contains(searchText)).OrderBy(s => s.ItemNo);
            if (!string.IsNullOrWhiteSpace(myDepot) && session.MobileSystemOptions.OnlyBookOutFromTheLoggedInDepot)
            {
                results = results.Where(a => a.Depot == myDepot);
            }

            return results.ToList();
        }

        private void ReplaceComponentItemsWithComposedItems(string searchText)
        {
            if (session.IsOffice)
            {
                return;  // Not supported for desktop.
            }

            // Get any matching composed items for the items found via the above searches (i.e. main/serialised items and any specific items that may have items attached to them via stock composition)
            List<StockComposition> stkCompositions = Stock.TemporaryComposition.StockCompositionHelper.GetStockCompositionOffline(searchText, session);
            foreach (SearchResult result in Results)
            {
                // Besides matching the search text, every result already found pulls in the
                // compositions recorded exactly under its item number. Results is only read in
                // this loop.
                stkCompositions.AddRange(Stock.TemporaryComposition.StockCompositionHelper.GetExactStockCompositionOffline(result.Value, session));
            }

            foreach (var stkComposition in stkCompositions)
            {
                // Records for an item found through a composition are added only when that item is
                // not yet a result. The lookup matches by substring, so the exact filter drops
                // records whose item number merely contains the one sought.
                if (!Results.Any(p => p.Value == stkComposition.ItemNo))
                {
                    var itemServiceRecords = GetServiceRecordsFromInternalDB(stkComposition.ItemNo).Where(s => s.ItemNo == stkComposition.ItemNo).ToList();
                    if (itemServiceRecords != null && itemServiceRecords.Any())
                    {
                        foreach (var serviceRecord in itemServiceRecords)
                        {
                            AddResult(serviceRecord.ItemNo, serviceRecord.SRDescription, serviceRecord.Type == ServiceTypeEnum.Repair, serviceRecord.Qty, serviceRecord.Depot, serviceRecord.TestCode, serviceRecord.InspRecId, serviceRecord.OnSite);
                        }
                    }
                }

                // Replace itemnos we're searching for, which are component items with their parent items
                var result = Results.FirstOrDefault(a => a.Value == stkComposition.UnderLyingItemNo);
                // Each composition removes at most one result with its underlying item number. For
                // example, two results for component "A1" and one composition naming it leave one
                // "A1" entry.
                if (result is object)
                {
                    Results.Remove(result);
                }
            }
        }

        private void AddResult(string itemNo, string itemDesc, bool repair, double quantity, string depot, string test, string historyRecId, int onSite)
        {
            // The title is the item number followed by the description.
            string title = TextHelper.AppendDetails(string.Empty, false, string.Empty, itemNo);
            title = TextHelper.AppendDetails(title, false, string.Empty, itemDesc);

            // In-service is the default wording. On-site records get the on-site repair or on-site
            // service wording, and repair records that are not on site get the repair wording.
            var details = textManager.InService();

            if (onSite > 0)
            {
                if (repair)
                {
                    details = textManager.InOnSiteRepair();
                }
                else
                {
                    details = textManager.InOnSiteService();
                }
            }
            else if (repair)
            {
                details = textManager.InRepair();
            }

            // The quantity follows the status wording, with the text manager's label. The depot
            // and the test code go into Details2, each with its own label.
            details = TextHelper.AppendDetails(details, true, textManager.Quantity(), quantity.ToString());
            var details2 = TextHelper.AppendDetails(string.Empty, true, textManager.Depot(), depot);
            details2 = TextHelper.AppendDetails(details2, true, textManager.Test(), test);

            // Value holds the item number that ReplaceComponentItemsWithComposedItems compares
            // against; ExtraValue carries the inspection record id.
            Results.Add(new SearchResult() { Value = itemNo, ExtraValue = historyRecId, Title = title, Details = details, Details2 = details2 });
        }
    }
}
