/*
 * Fetches the default works order allocations used when creating a workshop job. Online, the
 * subgroup code, job item type, service type and the session's depot are sent as a transaction,
 * and the returned list is deserialized. Offline, every stored WorksOrderAllocation is returned
 * with no filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate.CreateWorkshopJobs;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    public class WsjDefaultAllocationsHelper
    {
        private readonly IAppServices session;

        public WsjDefaultAllocationsHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        public List<WorksOrderAllocation> Search(string subGrpCode, WorksOrderItem.TypeEnum templateType, string serviceTypeCode)
        {
            if (!session.Online)
            {
                // The offline path takes none of the search arguments, so callers receive the
                // whole local table whatever subgroup, type or service type they asked for.
                return SearchOffline();
            }
            return SearchOnline(subGrpCode, templateType, serviceTypeCode);
        }

        private List<WorksOrderAllocation> SearchOnline(string grpCode, WorksOrderItem.TypeEnum templateType, string serviceTypeCode)
        {
            List<WorksOrderAllocation> results = null;
            // The depot comes from the session rather than the caller, so results are scoped to
            // the depot the session is set to.
            var param = new DefaultAllocationParameters()
            {
                GrpCode = grpCode,
                JobItemType = templateType,
                ServiceTypeCode = serviceTypeCode,
                Depot = session.Depot,
            };
            JSONResult result = this.session.ExecuteTransaction(TransactionType.CreateWorkshopJobDefaultAllocations, param);
            if (result.Success)
            {
                results = JsonConvert.DeserializeObject<List<WorksOrderAllocation>>(result.DataString);
            }

            // Returns an empty list instead of null when the transaction fails.
            return results ?? new List<WorksOrderAllocation>();
        }

        private List<WorksOrderAllocation> SearchOffline()
        {
            //Not many of these and its relatively static data - so bring it all back
            return session.DBData.GetTable<WorksOrderAllocation>().ToList();
        }
    }
}
