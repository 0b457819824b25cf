/*
 * Searches workshop jobs through a product-specific WorkshopSearchHelper and builds Results, then
 * raises completion. The helper can return several rows for one job, one per item. AddResult
 * therefore merges these rows into a single SearchResult per job number, appending item lines and
 * refreshing the job summary. The constructor builds a status-to-text map from the text manager,
 * and BuildDetails2 reads it when the session is corporate and extra statuses are selectable.
 * AddResult also puts a marker of "1", "2" or "3" into ExtraValue under those same options.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.TextManagers;
using elsaRa.Mobile.AppBusinessServices.Search.Workshop;
using System;
using System.Collections.Generic;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Utilities.Helpers;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
    public class WorkshopSearchController : AdvancedSearchControllerBase
    {
        private readonly IWorkshopSearchTextManager textManager;
        private readonly IWorkshopSearchHelperCore searchHelper;

        public WorkshopSearchController(IAppServices session, IWorkshopSearchTextManager textManager, IWorkshopSearchHelperCore searchHelper) : base(session)
        {
            this.textManager = textManager ?? throw new NullReferenceException(nameof(textManager));
            this.searchHelper = searchHelper ?? throw new NullReferenceException(nameof(searchHelper));
            // The map covers ten statuses. BuildDetails2 uses the indexer, so a status outside
            // these throws KeyNotFoundException.
            JobHdrStatusDictionary = new Dictionary<WorkshopJobEnums.CorporateJobHdrStatus, string>
            {
                { WorkshopJobEnums.CorporateJobHdrStatus.ESTIMATING, textManager.Estimate() },
                { WorkshopJobEnums.CorporateJobHdrStatus.ENTERED, textManager.Entered() },
                { WorkshopJobEnums.CorporateJobHdrStatus.AUTHORISED, textManager.Authorised() },
                { WorkshopJobEnums.CorporateJobHdrStatus.WAITINGPARTS, textManager.WaitingParts() },
                { WorkshopJobEnums.CorporateJobHdrStatus.INPROGRESS, textManager.WorkInProgress() },
                { WorkshopJobEnums.CorporateJobHdrStatus.WAITINGRETURN, textManager.WaitingReturn() },
                { WorkshopJobEnums.CorporateJobHdrStatus.WAITINGPRICING, textManager.WaitingPricing() },
                { WorkshopJobEnums.CorporateJobHdrStatus.WAITINGINVOICE, textManager.WaitingInvoice() },
                { WorkshopJobEnums.CorporateJobHdrStatus.COMPLETE, textManager.Complete() },
                { WorkshopJobEnums.CorporateJobHdrStatus.ABANDONED, textManager.Abandoned() }
            };
        }

        public Dictionary<WorkshopJobEnums.CorporateJobHdrStatus, string> JobHdrStatusDictionary { get; set; }

        public override void Search(string searchText)
        {
            Results = new List<SearchResult>();

            var helper = WorkshopSearchHelper.GetProductSpecificInstance(session, searchHelper);
            var searchResults = helper.Search(searchText, 1, string.Empty, null, null);

            foreach (var item in searchResults)
            {
                AddResult(item.JobNo, item.Acct, item.AcctName, item.JobDesc, item.ItemNo, item.ItemDesc, item.JobDate, item.Postcode, item.DelName, item.Complete, item.Status, item.NoSelect);
            }

            RaiseSearchComplete();
        }

        private void AddResult(string jobNo, string acct, string acctName, string jobDesc, string itemNo, string itemDesc, DateTime jobDate, string postcode, string delName, bool complete, decimal status, int noSelect)
        {
            // & binds tighter than &&, so this reads as (re-entry not allowed and job complete)
            // and extra statuses off. For example, ReEnterFitterComplete false, complete true and
            // SelectExtraWSJStatuses false drops the row.
            if (!session.MobileSystemOptions.ReEnterFitterComplete & complete && !session.MobileSystemOptions.SelectExtraWSJStatuses)
            {
                return;
            }

            var details1 = TextHelper.AppendDetails(string.Empty, false, string.Empty, itemDesc);
            details1 = TextHelper.AppendDetails(details1, true, string.Empty, itemNo);

            string extra = string.Empty;
            if (session.IsCorporate && session.MobileSystemOptions.SelectExtraWSJStatuses)
            {
                // The marker is set only when noSelect is positive or the job is complete with
                // re-entry disallowed.
                if (noSelect > 0 || !session.MobileSystemOptions.ReEnterFitterComplete & complete)
                {
                    // A noSelect of 1 or 2 gives "1" or "2". Any other value gives "3" only for a
                    // complete job with re-entry disallowed. For example, noSelect 0 with complete
                    // true gives "3".
                    switch (noSelect)
                    {
                        case 1:
                            extra = "1";
                            break;
                        case 2:
                            extra = "2";
                            break;
                        default:
                            if (!session.MobileSystemOptions.ReEnterFitterComplete & complete)
                            {
                                extra = "3";
                            }

                            break;
                    }
                }
            }

            // Rows sharing a job number extend the existing result instead of adding a duplicate.
            var searchResult = Results.FirstOrDefault(x => x.Value == jobNo);
            if (searchResult == null)
            {
                // The title line holds the job date in short culture format, followed by delivery
                // name and postcode.
                var details0 = TextHelper.AppendDetails(string.Empty, false, string.Empty, jobDate.ToShortDateString());
                details0 = TextHelper.AppendDetails(details0, true, string.Empty, delName);
                details0 = TextHelper.AppendDetails(details0, true, string.Empty, postcode);

                var detailsText = string.Empty;
                // The job description gets its own line above the item text only when it is
                // present.
                if (!string.IsNullOrEmpty(jobDesc))
                {
                    detailsText += jobDesc;
                    detailsText += Environment.NewLine;
                }

                detailsText += details1;

                var details2 = BuildDetails2(jobNo, acctName, status);

                searchResult = new SearchResult
                {
                    Value = jobNo,
                    Title = details0,
                    Details = detailsText,
                    Details2 = details2,
                    ExtraValue = extra
                };

                Results.Add(searchResult);
            }
            else
            {
                // The item line of each later row is appended. Details2 and ExtraValue are
                // overwritten, so the last row's status and marker win.
                searchResult.Details = Results[Results.IndexOf(searchResult)].Details + Environment.NewLine + details1;
                searchResult.Details2 = BuildDetails2(jobNo, acctName, status);
                searchResult.ExtraValue = extra;
            }
        }

        private string BuildDetails2(string jobNo, string acctName, decimal status)
        {
            var details2 = string.Empty;
            details2 = TextHelper.AppendDetails(details2, true, textManager.Job(), jobNo);
            details2 = TextHelper.AppendDetails(details2, true, string.Empty, acctName);

            if (session.IsCorporate && session.MobileSystemOptions.SelectExtraWSJStatuses)
            {
                details2 += Environment.NewLine;
                // The decimal status is cast to int before the enum, which truncates any fraction,
                // so 3.0 becomes status 3.
                details2 = details2 + textManager.Status() + " - " + this.JobHdrStatusDictionary[(WorkshopJobEnums.CorporateJobHdrStatus)(int)status];
            }

            return details2;
        }
    }
}
