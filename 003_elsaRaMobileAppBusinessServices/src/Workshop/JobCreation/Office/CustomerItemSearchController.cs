/*
 * Searches the stock items owned by one customer account. The customer is chosen first:
 * CustomerSearch applies a single helper match directly through HandleCustomerSearchResult, which
 * sets CustomerCode and CustomerName and raises CustomerFound. Any other number of matches passes
 * the search text to the injected callback instead, and HandleCustomerSearchResult is public so
 * the customer can be set from there later. Search then uses CustomerCode in both modes. Online,
 * it goes through the inherited SearchOnline with the parameters from the BuildParameters
 * override. Offline, it queries the local tables. A customer must therefore be set before Search
 * can return offline results.
 */
using elsaRa.Mobile.AppBusinessServices.Helpers;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Workshop.JobCreation.Office
{
    public class CustomerItemSearchController : Office.ItemSearchController
    {
        /// <summary>
        /// Receives the search text whenever the helper returns zero matches or more than one
        /// match.
        /// </summary>
        private readonly Action<string> triggerCustomerSearch;
        private readonly CustomerSearchHelper searchHelper;

        /// <summary>
        /// A null callback is rejected here, so CustomerSearch can invoke it without a check.
        /// </summary>
        public CustomerItemSearchController(IAppServices session, Action<string> triggerCustomerSearch) : base(session)
        {
            if (triggerCustomerSearch == null)
            {
                throw new ArgumentNullException("triggerCustomerSearch");
            }

            this.triggerCustomerSearch = triggerCustomerSearch;

            searchHelper = new CustomerSearchHelper(session);
        }

        public string CustomerCode { get; private set; }
        public string CustomerName { get; private set; }

        /// <summary>
        /// Offline this searches only the current customer's items, not own equipment. Results is
        /// cleared first, so a failed online transaction still raises SearchComplete with an empty
        /// list.
        /// </summary>
        public override void Search(string searchText)
        {
            Results.Clear();

            if (session.Online)
            {
                SearchOnline(searchText);
            }
            else
            {
                CustomerStockSearchOffline(searchText);
            }

            RaiseSearchComplete();
        }

        public void CustomerSearch(string searchText)
        {
            // Resets the inherited CustomerLoaded flag before each new lookup.
            CustomerLoaded = false;


            List<CustomerSearchResult> results = searchHelper.Search(searchText);

            // Only an exact single match is auto-selected. For example, two matches, or none, go
            // to the callback with the original text.
            if (results.Count == 1)
            {
                HandleCustomerSearchResult(results[0].Code, results[0].Name);
            }
            else
            {
                triggerCustomerSearch.Invoke(searchText);
            }
        }

        /// <summary>
        /// Raising CustomerFound after both properties are set means handlers see the new code and
        /// name together.
        /// </summary>
        public void HandleCustomerSearchResult(string code, string newName)
        {
            CustomerCode = code;
            CustomerName = newName;
            CustomerFound?.Invoke(this, new EventArgs());
        }

        public event EventHandler CustomerFound;

        /// <summary>
        /// Online searches ask for customer-owned stock of CustomerCode. If no customer has been
        /// chosen, AccountNumber is sent as null.
        /// </summary>
        protected override WorkshopSearchForStockItemParameters BuildParameters(string searchText)
        {
            return new WorkshopSearchForStockItemParameters
            {
                SearchText = searchText,
                CustomerOwned = true,
                AccountNumber = CustomerCode
            };
        }

        private void CustomerStockSearchOffline(string searchText)
        {
           
            // With no customer chosen, the offline search returns nothing rather than every
            // customer's stock.
            if (string.IsNullOrWhiteSpace(CustomerCode))
            {
                Results.Clear();
                return;
            }
            var stock = session.DBData.GetTable<CommonData.Models.StockItemOffice>().Where(s => s.Type == CommonData.Enums.StockItemEnums.ItemType.CustomerOwned
                                                                        && s.CustomerCode == CustomerCode
                                                                        && (s.ItemNo.Contains(searchText)
                                                                        || s.Barcode.Contains(searchText)
                                                                        || s.Description.Contains(searchText)
                                                                        || s.Description2.Contains(searchText)
                                                                        || s.Description3.Contains(searchText)
                                                                        || s.GrpCode.Contains(searchText)
                                                                        || s.PGroup.Contains(searchText)
                                                                        || s.SerialNo.Contains(searchText))).ToList();

            // Get the customer accounts
            var customerCodes = stock.Select(a => a.CustomerCode);
            // The join below is an inner join on ACCT, so a stock item with no matching LookUp row
            // is dropped. Duplicate ACCT rows would repeat the item.
            var Accounts = session.DBData.GetTable<Models.LookUp>().Where(a => customerCodes.Contains(a.ACCT)).ToList();

            // Get Subgroups
            var subGroupCodes = stock.Select(a => a.GrpCode);
            // Subgroups are left-joined below: an item whose GrpCode has no SubGroup row gets
            // MobileImages 0 instead of being dropped.
            var SubGroups = session.DBData.GetTable<Models.SubGroup>().Where(a => subGroupCodes.Contains(a.Code)).ToList();

            // Build a list that combines Sub Group Mobile Images with the stock item
            var joinedStock = (from a in stock
                               join b in Accounts on a.CustomerCode equals b.ACCT
                               select new { StockJoin = a, CustomerName = b.NAME })
                               .GroupJoin(SubGroups, a => a.StockJoin.GrpCode, b => b.Code, (a, b) => new { StockJoin = a, SubGroups = b })
                               .SelectMany(t => t.SubGroups.DefaultIfEmpty(), (t, joinedGroup) => new { StockJoin = t.StockJoin.StockJoin, CustomerName = t.StockJoin.CustomerName, MobileImages = joinedGroup == null ? 0 : joinedGroup.MobileImages });

            // Combine this now so we have all the stockitems we need for display
            var results = joinedStock.Select(s => new WorkshopJobCreationStockItemSearchResult
            {
                ItemNo = s.StockJoin.ItemNo,
                RecId = s.StockJoin.RecId,
                Type = s.StockJoin.Type,
                SerialNo = s.StockJoin.SerialNo,
                Description = s.StockJoin.Description,
                Description2 = s.StockJoin.Description2,
                Description3 = s.StockJoin.Description3,
                ExternalMemo = s.StockJoin.Notes,
                Meter = s.StockJoin.Meter,
                MobileImages = s.MobileImages,
                CustomerCode = s.StockJoin.CustomerCode,
                CustomerName = s.CustomerName,
                SubGroup=s.StockJoin.GrpCode
            }).ToList();

            // Replaces the list cleared by Search with the offline rows.
            Results = results;

        }
    }
}
