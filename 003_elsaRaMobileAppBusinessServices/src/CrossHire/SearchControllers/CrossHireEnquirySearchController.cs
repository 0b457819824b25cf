/*
 * Enquiry search over locally stored cross-hire results with no type, status or quantity limits,
 * so any downloaded order can be looked up.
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
    public class CrossHireEnquirySearchController : CrossHireSearchBase
    {
        public CrossHireEnquirySearchController(IAppServices session, Action<string> openDetailsActivity)
            : base(session, openDetailsActivity)
        {
        }

        public override TransactionType SearchTransactionType
            => TransactionType.CrossHireEnquiry;

        protected override IEnumerable<CrossHireSearchResult> GetItemsFromInternalDb(string searchText)
        {
            // Returns every stored result whose order number contains the search text, and an
            // empty search text returns all of them.
            return session.DBData.GetTable<CrossHireSearchResult>()
                .Where(a => a.OrderNumber.Contains(searchText));
        }
    }
}
