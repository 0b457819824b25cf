/*
 * Lists issue orders that are packed or out on hire and still have items left to collect, matching
 * the search text against order numbers in the local results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Search;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using Newtonsoft.Json;

namespace elsaRa.Mobile.AppBusinessServices.CrossHire.SearchControllers
{
    public class CrossHirePickUpSearchController : CrossHireSearchBase
    {
        public CrossHirePickUpSearchController(IAppServices session, Action<string> openDetailsActivity)
            : base(session, openDetailsActivity)
        {
        }

        public override TransactionType SearchTransactionType
            => TransactionType.CrossHirePickSearch;

        protected override IEnumerable<CrossHireSearchResult> GetItemsFromInternalDb(string searchText)
        {
            // Only the Type test is part of the table query; the status test and the
            // case-sensitive order-number test run in memory after AsEnumerable.
            var lookAtThese = session.DBData
                .GetTable<CrossHireSearchResult>()
                .Where(a => a.Type == (int)CrossHireSearchResult.ResultType.Issue)
                .AsEnumerable()
                .Where(a => a.Status == CrossHireStatus.Packed || a.Status == CrossHireStatus.OutOnHire)
                .Where(a => a.OrderNumber.Contains(searchText))
                .ToArray();

            List<CrossHireSearchResult> results = new List<CrossHireSearchResult>();

            foreach (CrossHireSearchResult item in lookAtThese)
            {
                // Each candidate's stored JSON is deserialized to check its quantities. An order
                // whose every item has ordered 3, collected 3 is left out, while a single item at
                // ordered 3, collected 1 keeps it. CrossHirePickUpController.Save writes new
                // collected totals back into this data, so fully picked orders drop out of later
                // searches.
                CrossHireDetails details = JsonConvert.DeserializeObject<CrossHireDetails>(item.SerializedData);
                bool anyItems = details.Items.Any(
                    b => b.QuantityCollected != b.QuantityOrdered);

                if (anyItems)
                {
                    results.Add(item);
                }
            }

            return results;
        }
    }
}
