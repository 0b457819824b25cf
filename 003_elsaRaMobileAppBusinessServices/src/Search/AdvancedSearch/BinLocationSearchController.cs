/*
 * Searches bin locations by text through a server transaction, and only while the session is
 * online. Search first replaces Results with an empty list, then runs the online query if the
 * session is online, and then raises the completion event. When offline, listeners are still
 * notified, with an empty list.
 */
using Newtonsoft.Json;
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
	public class BinLocationSearchController
		: AdvancedSearchControllerBase
	{
		public BinLocationSearchController(IAppServices session)
			: base(session)
		{
			binLocationHelper = BinLocationHelper.GetProductSpecificInstance(session);
		}

		readonly BinLocationHelper binLocationHelper;

		public string BinCode { get; set; }
		public string Description { get; set; }

		public override void Search(string searchText)
		{
			//Reset the data
			Results = new List<SearchResult>();

			if(session.Online){ SearchOnline(searchText); }
			RaiseSearchComplete();
		}

		void SearchOnline(string searchText)
		{
			var param = new SearchForBinLocationParameters
			{
				SearchText = searchText
			};

			var result = session.ExecuteTransaction(TransactionType.BinLocationSearch, param);
			// A failed transaction or a null payload keeps the empty list that Search set.
			// Otherwise the JSON array replaces Results as a whole.
			if (result.Success && result.DataString != null)
			{
				List<SearchResult> items = JsonConvert.DeserializeObject<List<SearchResult>>(result.DataString);
				Results = items;
			}
		}
	}
}
