/*
 * Holds the service visits screen's selected date, which starts as today, and the route loaded for
 * it; that route is marked Ignore, so it is not mapped to storage.
 */
using System;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.Models.RouteModels;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.ServiceVisits
{
	public class ServiceVisitsFormState:ModelBase
	{
		public ServiceVisitsFormState()
		{
			Date = DateTime.Today;
		}

		[Collation("nocase")]
		public String RouteHeaderRecID { get; set; }

		public DateTime Date { get; set; }

		[Collation("nocase")]
		public String AreaCode { get; set; }

		[Ignore]
		public RouteHeaderModel RouteHeader { get; set; }
	}
}
