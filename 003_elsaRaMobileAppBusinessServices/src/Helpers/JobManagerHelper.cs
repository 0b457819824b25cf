/*
 * Finds drivers matching a search text, querying the server when the session is online and the
 * local Drivers table otherwise. Online results come from a DriverSearch transaction whose JSON
 * payload is deserialized into search results. Offline results are built from the matching local
 * rows' code, name and user name. Either way a list is returned.
 */
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
	public class JobManagerHelper
	{
		private readonly IAppServices session;

		public JobManagerHelper(IAppServices session)
		{
			if (session == null)
			{
				throw new ArgumentNullException(nameof(session));
			}

			this.session = session;
		}

		public List<JobManagerSearchResult> Search(string searchText)
		{
			// Online is read on every call, so one helper switches source as connectivity changes.
			if (session.Online == false)
			{
				return SearchOffline(searchText);
			}

			return SearchOnline(searchText);
		}

		private List<JobManagerSearchResult> SearchOnline(string searchText)
		{
			List<JobManagerSearchResult> results = null;

			var param = new TextSearchParameter()
			{
				SearchText = searchText
			};

			JSONResult res = session.ExecuteTransaction(CommonData.Enums.TransactionType.DriverSearch, param);
			if (res.Success == true)
			{
				results = JsonConvert.DeserializeObject<List<JobManagerSearchResult>>(res.DataString);
			}

			// Covers both a failed transaction and a payload that deserializes to null, so callers
			// get an empty list.
			if (results == null)
			{
				results = new List<JobManagerSearchResult>();
			}

			return results;
		}

		private List<JobManagerSearchResult> SearchOffline(string searchText)
		{
			return session.DBData.GetTable<Drivers>()
				.Where(a => a.Code.Contains(searchText) || a.Name.Contains(searchText))
				.Select(a => new JobManagerSearchResult()
				{
					Code = a.Code,
					Name = a.Name,
					UserName = a.UserName
				}).ToList();
		}

	}
}
