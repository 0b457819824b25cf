/*
 * Looks up subgroups whose code or name matches a search text, choosing the data source from the
 * session's online state. Online, it sends the text and the customer-only flag as a GetSubGroups
 * transaction and deserializes the returned list. Offline, it filters the local SubGroup table
 * itself and builds results that hold only code and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using elsaRa.Mobile.CommonData.TransactionClasses.ResultsClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    /// <summary>
    /// Subgroup Search helper
    /// </summary>
    internal class SubGroupSearchHelper
    {
        private readonly IAppServices session;

        /// <summary>
        /// Construct a new SubGroupSearchHelper instance
        /// </summary>
        public SubGroupSearchHelper(IAppServices session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
        }

        /// <summary>
        /// Obtain search results
        /// </summary>
        public List<SubGroupSearchResult> GetSubGroups(string searchText, bool customerOnly)
        {
            // Starts empty, so a failed online transaction or an offline search with no matches
            // returns an empty list rather than null.
            var results = new List<SubGroupSearchResult>();
            if (this.session.Online)
            {
                var parameters = new FindSubGroupParameters()
                {
                    TextSearch = searchText,
                    CustomerEquipmentOnly = customerOnly
                };
                JSONResult transactionResult = this.session.ExecuteTransaction(TransactionType.GetSubGroups, parameters);
                // When the transaction fails, the empty list from above is returned and no error
                // is raised.
                if (transactionResult.Success)
                {
                    results = JsonConvert.DeserializeObject<List<SubGroupSearchResult>>(transactionResult.DataString);
                }
            }
            else
            {
                // A subgroup matches when the search text appears anywhere in either its code or
                // its name. The customer-only check narrows the query further before it is
                // enumerated below.
                var sGroups = this.session.DBData.GetTable<SubGroup>().Where(a => a.Code.Contains(searchText) || a.Name.Contains(searchText));
                if (customerOnly) sGroups = sGroups.Where(a => a.CustomerEquipment == 1);
                foreach (var sGroup in sGroups)
                {
                    results.Add(new SubGroupSearchResult()
                    {
                        Code = sGroup.Code,
                        Name = sGroup.Name
                    });
                }
            }
            return results;
        }
    }
}
