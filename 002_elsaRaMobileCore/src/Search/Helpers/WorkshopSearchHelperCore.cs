/*
 * Converts the rows of a works order search into WorkshopSearchResult objects. SearchOnline runs
 * the transaction through the session, reads the table named TableNames.WorksOrderSearch, and
 * copies each row's job, account, item and delivery columns. It then derives the in-house,
 * completion and status values, which depend on the product type in the session's app settings.
 */
using System.Collections.Generic;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.AppBusinessServices.Search.Workshop;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using elsaRa.Mobile.CommonData.Utilities.ExtensionMethods;
using elsaRa.Mobile.Common.Constants;
using elsaRa.Mobile.Core.Interfaces;
using elsaRa.Mobile.Core.MobileWorkingService;
using System.Data;
using System;

namespace elsaRa.Mobile.Core.Search.Helpers {
    public class WorkshopSearchHelperCore : IWorkshopSearchHelperCore
    {
        private readonly ISession session;

        // Inject services which are needed
        public WorkshopSearchHelperCore(ISession session) {
            this.session = session;
        }

		/// <summary>
		/// Executes the transaction returning valid responses to build the list of WorkshopSearchResults.
		/// </summary>
		public List<WorkshopSearchHelper.WorkshopSearchResult> SearchOnline(Transaction tran)
		{
			var tablerows = session.ExecuteTransaction (tran);
			var results = new List<WorkshopSearchHelper.WorkshopSearchResult>();
		    if (tablerows.Success == true) {
			    foreach (DataRow dr in tablerows.Data.Tables[TableNames.WorksOrderSearch].Rows)
			    {
			        var complete = false;
			        var status = string.Empty;
			        var job = dr["JobNo"].ToString();
			        var acct = dr["Acct"].ToString();
			        var acctName = dr["AcctName"].ToString();
			        var jobDesc = dr["JobDesc"].ToString();
			        var itemNo = dr["ItemNo"].ToString();
			        var itemDesc = dr["ItemDesc"].ToString();
			        var delPCode = dr["DelPCode"].ToString();
			        var delName = dr["DelName"].ToString();
			        // A FitterComplete value of 1 marks the job as in house; the same column is
			        // read again below for completion.
			        var inHouse = ( dr["FitterComplete"].DataSetToInt() == 1 ? true : false );
			        // The direct cast requires JobDate to hold a DateTime, and a database null
			        // makes it throw.
			        var jobDate = (DateTime) dr["JobDate"];
					// The status value and the NoSelect count stay 0, and the status code stays
					// empty, unless the product is Office.
					decimal statusVal = 0;
					var digsDown = 0;
			        var timing = dr["JobTime"].ToString();

					// GRPCODE, Status and NoSelect are read only for the Office product, so other
					// products never touch those columns.
					if (session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.Office) {
						status = dr["GRPCODE"].ToString();
						statusVal = dr["Status"].ConvertToDecimal();
						digsDown = dr["NoSelect"].ConvertToInt();
					}
			        // Completion is flagged only when FitterComplete equals 2 and the product is
			        // Fitter. The value is read with DataSetToInt, as in the call
			        // above.
			        if (dr["FitterComplete"].DataSetToInt() == 2 &&
			            session.AppSettings.ProductType == CommonData.Enums.MobileOptions.ElsaRaProductVersionEnum.Fitter)
			        {
				        complete = true;
			        }
					// The arguments are positional, so their order must match the
					// WorkshopSearchResult constructor.
					results.Add(new WorkshopSearchHelper.WorkshopSearchResult(job, acct, acctName, jobDesc, itemNo, itemDesc, jobDate, delPCode, delName, inHouse, complete, status, statusVal, digsDown, timing));
				}
		    }
			return results;
		}
	}
}
