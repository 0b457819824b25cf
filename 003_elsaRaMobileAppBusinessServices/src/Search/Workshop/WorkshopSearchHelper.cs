/*
 * Searches workshop jobs by text, status flags, manager and an optional date range, and returns
 * one result row per job item. Search picks the path from session.Online. Online, it packs the
 * arguments and several session options into a WorkshopSearch transaction and hands that to the
 * injected core helper. Offline, it filters the local WorksOrder table, loads each full order
 * through LoadOrder and flattens its items into rows, tagging corporate rows with a NoSelect code.
 * GetProductSpecificInstance returns the Corporate or Office subclass according to
 * session.IsCorporate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;

namespace elsaRa.Mobile.AppBusinessServices.Search.Workshop
{
	public abstract class WorkshopSearchHelper : WorkshopHelperBase
	{
		readonly IWorkshopSearchHelperCore searchHelper;

		/// <param name="searchHelper">Live specific search methods / transaction injection</param>
		protected WorkshopSearchHelper(IAppServices session, IWorkshopSearchHelperCore searchHelper) : base(session)
		{
			// A null core helper is rejected here, because the online path calls it without
			// checking.
			this.searchHelper = searchHelper ?? throw new NullReferenceException(nameof(searchHelper));
		}

		public static WorkshopSearchHelper GetProductSpecificInstance(IAppServices session, IWorkshopSearchHelperCore searchHelper)
		{
			if (session.IsCorporate) { return new WorkshopSearchHelperCorporate(session, searchHelper); }
			else { return new WorkshopSearchHelperOffice(session, searchHelper); }
		}

		public List<WorkshopSearchResult> Search(string searchText, int searchFilter, string manager, DateTime? from, DateTime? to)
		{	
			if (!session.Online) { return SearchOffline(searchText, searchFilter, manager, from, to); }
			return SearchOnline(searchText, searchFilter, manager, from, to);
		}

		List<WorkshopSearchResult> SearchOnline(string searchText, int searchFilter, string manager, DateTime? from, DateTime? to)
		{
			Transaction thisTransaction = new Transaction(TransactionType.WorkshopSearch);
			thisTransaction.Parameters.Add(ParameterType.SearchText, searchText);
			thisTransaction.Parameters.Add(ParameterType.SelectFilter, searchFilter);
			thisTransaction.Parameters.Add(ParameterType.Depot, session.Depot);
			thisTransaction.Parameters.Add(ParameterType.Filter, session.MobileSystemOptions.EnterDepotFilter);
			thisTransaction.Parameters.Add(ParameterType.Manager, manager);
			thisTransaction.Parameters.Add(ParameterType.LanguageId, session.Userlicence.LanguageId);
			thisTransaction.Parameters.Add(ParameterType.UseMultilang, session.SystemOptions.UseMultiLanguageItemDescriptions);
			thisTransaction.Parameters.Add(ParameterType.SelectExtraStatuses, session.MobileSystemOptions.SelectExtraWSJStatuses);

            // The date bounds are sent only when supplied, so a missing bound leaves that side of
            // the range open.
            if (from != null) { thisTransaction.Parameters.Add(ParameterType.SearchFromDate, from.Value); }
            if (to != null) { thisTransaction.Parameters.Add(ParameterType.SearchToDate, to.Value); }

			return searchHelper.SearchOnline(thisTransaction);
		}

		List<WorkshopSearchResult> SearchOffline(string searchText, int searchFilter, string manager, DateTime? from, DateTime? to)
		{
			var results = new List<WorkshopSearchResult>();

			var query = session.DBData.GetTable<WorksOrder>();

			// Any non-empty manager value limits the offline list to jobs whose Username equals
			// the signed-in user's Username.
			if (!string.IsNullOrEmpty(manager)) { query = query.Where(x => x.Username == session.Userlicence.Username); }

			if (!string.IsNullOrEmpty(searchText))
			{
                // Empty text skips this filter, so all jobs pass to the status and date checks.
                query = query.Where(w => w.JobNo.Contains(searchText) ||
									w.Acct.Contains(searchText) ||
									w.ShortDesc.Contains(searchText));
			}

            // NotComplete hides New, FitterComplete and OfficeComplete jobs. The exception is
            // corporate sessions with SelectExtraWSJStatuses, which keep these jobs and mark them
            // with NoSelect 1 further down.
            if (((WorkshopSearchFilter)searchFilter).HasFlag(WorkshopSearchFilter.NotComplete))
            {
                if (!session.IsCorporate || !(session.MobileSystemOptions.SelectExtraWSJStatuses))
                {
                    query = query.Where(x => x.Status != WorksOrder.StatusEnum.FitterComplete &&
                                             x.Status != WorksOrder.StatusEnum.OfficeComplete &&
                                             x.Status != WorksOrder.StatusEnum.New);
                }
            }

			// Tuned keeps only jobs with status Tuned, and it stacks with NotComplete when both
			// flags are set.
			if (((WorkshopSearchFilter)searchFilter).HasFlag(WorkshopSearchFilter.Tuned))
            {
                    query = query.Where(x => x.Status == WorksOrder.StatusEnum.Tuned);
            }

            //Can search a range, condition on one will not affect the other
            if (from != null) { query = query.Where(x => x.JobDate >= from.Value); }
            if (to != null)
            {
                // The end bound moves forward one day and is compared with <, so a whole final day
                // is included; if to is day D at midnight, a job at 15:30 on D still passes.
                to = to.Value.AddDays(1);
                query = query.Where(x => x.JobDate < to);
            }


            query = query.OrderBy(x => x.JobNo);
			foreach (var jobRecord in query)
			{
                // The full order is loaded for each job to reach its items; a job with no items
                // adds no rows.
                var order = LoadOrder(jobRecord.JobNo);
                // NoSelect stays 0 unless a corporate session with SelectExtraWSJStatuses matches
                // one of the checks below. The first match wins: 1 for a New or completed status,
                // 2 for another depot under the depot filter, 3 for a fitter-complete job when
                // re-entry is not allowed.
                int noselect = 0;

				if(session.IsCorporate && session.MobileSystemOptions.SelectExtraWSJStatuses)
				{
					if (order.Status == WorksOrder.StatusEnum.New || order.Status == WorksOrder.StatusEnum.FitterComplete || order.Status == WorksOrder.StatusEnum.OfficeComplete)
					{
						noselect = 1;
					}
					else if (session.MobileSystemOptions.EnterDepotFilter && !string.IsNullOrWhiteSpace(order.Depot) && order.Depot != session.Depot)
					{
						noselect = 2;
					}
					else if (!session.MobileSystemOptions.ReEnterFitterComplete && order.FitterComplete)
					{
						noselect = 3;
					}
				}

                foreach (var worksOrderItem in order.Items)
				{
					// Each row repeats the job fields for one item, with an empty subgroup and the
					// status enum converted to a decimal.
					results.Add(new WorkshopSearchResult(order.JobNo, order.Acct, order.AcctName, order.ShortDesc, worksOrderItem.ItemNo, worksOrderItem.Description, order.JobDate, order.Postcode, order.DelName, order.FitterComplete, order.PartiallyComplete, string.Empty, (decimal)order.Status, noselect, order.JobTime));
				}
			}

			return results;
		}

		/// <summary>
		/// One row holds one item of a workshop job together with that job's details; the
		/// parameters after complete are optional and default to false, empty, 0 and empty.
		/// </summary>
		public class WorkshopSearchResult
		{
			public WorkshopSearchResult(string jobNo, string acct, string acctName, string jobDesc, string itemNo, string itemDesc, DateTime jobDate, string postCode, string delName, Boolean complete, bool partiallyComplete = false, string subGroup = "", decimal status = 0, int noSelect = 0, string jobTime = "")
			{
				JobNo = jobNo;
				Acct = acct;
				AcctName = acctName;
				JobDesc = jobDesc;
				ItemNo = itemNo;
				ItemDesc = itemDesc;
				JobDate = jobDate;
				Postcode = postCode;
				DelName = delName;
				Complete = complete;
				PartiallyComplete = partiallyComplete;
				SubGroup = subGroup;
				Status = status;
				NoSelect = noSelect;
                JobTime = jobTime;
            }

			public string JobNo { get; set; }
			public string Acct { get; set; }
			public string AcctName { get; set; }
			public string JobDesc { get; set; }
			public string ItemNo { get; set; }
			public string ItemDesc { get; set; }
			public DateTime JobDate { get; set; }
			public string Postcode { get; set; }
			public string DelName { get; set; }
			public Boolean Complete { get; set; }
			public bool PartiallyComplete { get; set; }
			public string SubGroup { get; set; }
			public decimal Status { get; set; }
			public int NoSelect { get; set; }
			public string JobTime { get; set; } = string.Empty;
		}
	}
}
