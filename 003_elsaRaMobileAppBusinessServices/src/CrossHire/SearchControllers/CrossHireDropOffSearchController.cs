/*
 * Offers for drop-off only those issue orders that still have items to bring back, searching the
 * local copy of downloaded results by order number.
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
    public class CrossHireDropOffSearchController : CrossHireSearchBase
    {
        public CrossHireDropOffSearchController(IAppServices session, Action<string> openDetailsActivity)
            : base(session, openDetailsActivity)
        {
        }

        public override TransactionType SearchTransactionType
            => TransactionType.CrossHireDropSearch;

        protected override IEnumerable<CrossHireSearchResult> GetItemsFromInternalDb(string searchText)
        {
            // Only the Type test is part of the table query; the status and order-number tests run
            // in memory after AsEnumerable. string.Contains is case-sensitive, and an empty search
            // text matches every order.
            var lookAtThese = session.DBData
                .GetTable<CrossHireSearchResult>()
                .Where(a => a.Type == (int)CrossHireSearchResult.ResultType.Issue)
                .AsEnumerable()
                .Where(a => a.Status == CrossHireStatus.Inwards || a.Status == CrossHireStatus.OutOnHire)
                .Where(a => a.OrderNumber.Contains(searchText))
                .ToArray();

            List<CrossHireSearchResult> results = new List<CrossHireSearchResult>();

            foreach (CrossHireSearchResult item in lookAtThese)
            {
                CrossHireDetails details = JsonConvert.DeserializeObject<CrossHireDetails>(item.SerializedData);
                // An item counts when it is not fully returned and its collected quantity differs
                // from its returned quantity. Ordered 4, collected 4, returned 1 counts; ordered
                // 4, collected 2, returned 2 does not.
                bool anyItems = details.Items.Any(
                    b => b.QuantityReturned != b.QuantityOrdered &&
                    b.QuantityCollected != b.QuantityReturned);

                if (anyItems)
                {
                    results.Add(item);
                }
            }

            return results;
        }
    }
}
