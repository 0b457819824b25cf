/*
 * Keeps the local route store in step with the server and reads routes back from it.
 * DownloadRouteDetails fetches today and the next six days, and returns early when offline or when
 * transactions are pending. LoadRouteDetails refreshes one date when online and then always reads
 * from the local database, so offline callers still get the last saved route. Server fetches are
 * skipped while completion or signature/photo uploads are unsent. A successful response replaces
 * the stored header and sequence groups for that user and date. A Result of 1 instead sets
 * DriverNotConfigured and leaves stored data untouched.
 */
using System;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.ServiceVisits
{
	public class ServiceVisitHelper
	{
		readonly IAppServices session;

		public ServiceVisitHelper(IAppServices session)
		{
			this.session = session ?? throw new ArgumentNullException(nameof(session));
		}

		public bool DriverNotConfigured { get; set; }

		public void DownloadRouteDetails()
		{
			if ((TransactionPending() == true) || (session.Online == false))
			{
				return;
			}

			var dateToLoad = DateTime.Today;
			// Return values are discarded here; only the refreshed database contents matter.
			LoadRouteDetails(dateToLoad);

			// Runs for i = 1 to 6, so with today this covers seven days, e.g. a Monday start also
			// loads Tuesday through Sunday.
			for (int i = 1; i < 7; i++)
			{
				LoadRouteDetails(dateToLoad.AddDays(i));
			}
		}

		public RouteHeaderModel LoadRouteDetails(DateTime date)
		{
			// Drops the time of day so the date match in the database query compares whole days,
			// e.g. 14:30 becomes midnight.
			date = date.Date;
			if ((session.Online == true) && (TransactionPending() == false))
			{
				RunWebTransaction(date);
			}

			return LoadRouteFromDataBase(date);
		}

		void SaveRoute(RouteHeaderModel routeHeader)
		{
			// The header and each group are saved as separate rows.
			session.DBData.Save(routeHeader);
			foreach (var seqGroup in routeHeader.SequenceGroups)
			{
				session.DBData.Save(seqGroup);
			}
		}

		public void SaveSequenceGroup(SequenceGroupModel seqGroup)
		{
			// The item list is written as JSON into SerializedItems before the row is saved.
			seqGroup.SerializedItems = JsonConvert.SerializeObject(seqGroup.RouteListItems);
			session.DBData.Save(seqGroup);
		}

		void RunWebTransaction(DateTime date)
		{
			var parameters = new GetRouteDetailsParameters(session.Userlicence.Username, date, session.MobileSystemOptions.ShowUnallocatedGroups);
			var results = session.ExecuteTransaction(TransactionType.EngGetRouteDetails, parameters);

			// A null result or blank data leaves both DriverNotConfigured and the stored route
			// unchanged.
			if ((results?.Success == true) && (string.IsNullOrWhiteSpace(results.DataString) == false))
			{
				if (results.Result == 1)
				{
					//driver not configured
					DriverNotConfigured = true;
					return;
				}

				DriverNotConfigured = false;
				// Old data for the date is deleted before deserializing, so a response that
				// deserializes to null leaves nothing stored for that date.
				ClearRouteData(date);
				var routeHeader = JsonConvert.DeserializeObject<RouteHeaderModel>(results.DataString);
				if (routeHeader != null)
				{
					SaveRoute(routeHeader);
				}
			}
		}

		/// <summary>
		/// Returns null when this user has no header for the date; groups are matched by
		/// RouteHeaderRecId and ordered by SequenceNumber.
		/// </summary>
		RouteHeaderModel LoadRouteFromDataBase(DateTime date)
		{
			var userName = session.Userlicence.Username;

			var routeHeader = session.DBData.GetTable<RouteHeaderModel>()
				.FirstOrDefault(a => a.UserName == userName && a.Date == date);
			
			if (routeHeader != null)
			{
				var seqGroups = session.DBData.GetTable<SequenceGroupModel>()
					.Where(a => a.RouteHeaderRecId == routeHeader.RouteHeaderRecId)
					.OrderBy(a => a.SequenceNumber).ToList();

				routeHeader.SequenceGroups = seqGroups;
			}

			return routeHeader;
		}

		bool TransactionPending()
		{
			// Only completion and signature/photo uploads count as pending. Transactions that
			// succeeded or were aborted do not block a download; one waiting for retry does.
			var pendingTransactionList = session.DBData.GetTable<Transaction>()
				.Where(a => (
					(a.Type == TransactionType.ManualCompleteEngTask) ||
					(a.Type == TransactionType.UploadSignatureAndPhotos)) &&
					(a.Status != TransactionStatus.Success) &&
					(a.Status != TransactionStatus.Aborted)).ToList();

			return pendingTransactionList.Any();
		}

        void ClearRouteData(DateTime date)
		{
			var oldRouteHeaders = session.DBData.GetTable<RouteHeaderModel>().Where(a => (a.Date == date) && (a.UserName == session.Userlicence.Username));
			// Each header's groups are deleted first, then the headers themselves.
			foreach (var oldRouteHeader in oldRouteHeaders)
			{
				var oldSeqGroups = session.DBData.GetTable<SequenceGroupModel>().Where(a => a.RouteHeaderRecId == oldRouteHeader.RouteHeaderRecId);
				session.DBData.DeleteCollection(oldSeqGroups);
			}
			session.DBData.DeleteCollection(oldRouteHeaders);
		}
	}
}
