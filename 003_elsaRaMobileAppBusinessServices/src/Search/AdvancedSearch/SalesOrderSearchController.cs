/*
 * Searches sales orders. Online, a server transaction carries the search text and the current
 * SearchFilter. Offline, the local Order table is queried and the same filter flags are applied in
 * code. Search empties Results, runs one path and raises the completion event. Offline, up to 100
 * orders whose number, account or account name contain the text are taken in order-number order
 * before the flags are checked, so the filters can leave fewer than 100 results even when more
 * orders match.
 */
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch.HelperInterfaces;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.TransactionClasses.LegacyTransactionClasses;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Search.AdvancedSearch
{
    public class SalesOrderSearchController : AdvancedSearchControllerBase
    {
        private readonly ISalesOrderSearchHelper searchHelper;

        public SalesOrderSearchController(IAppServices session, ISalesOrderSearchHelper searchHelper) : base(session)
        {
            this.searchHelper = searchHelper ?? throw new NullReferenceException(nameof(searchHelper));
        }

        public override void Search(string searchText)
        {
            Results = new List<CommonData.Models.SearchResult>();
            if (session.Online)
            {
                SearchOnline(searchText);
            }
            else
            {
                SearchOffline(searchText);
            }

            RaiseSearchComplete();
        }

        private void SearchOnline(string searchText)
        {
            var t = new Transaction(TransactionType.SearchSalesOrder);
            t.Parameters.Add(ParameterType.SearchText, searchText);
            // The filter goes to the server, which applies it there; online results are not
            // filtered again here.
            t.Parameters.Add(ParameterType.SalesOrderSearchFilter, SearchFilter);

            var results = searchHelper.SearchOnline(t);
            Results.AddRange(results);
        }

        private void SearchOffline(string searchText)
        {
            var sales = session.DBData.GetTable<Order>().Where(s => s.OrderNo.Contains(searchText) || s.Acct.Contains(searchText) || s.AcctName.Contains(searchText)).OrderBy(s => s.OrderNo);
            // SearchFilter is read as a set of SalesOrderSearchFilter flags; each flag that is set
            // adds one more test that an order must pass.
            var performedSalesSearchLevel = (SalesOrderSearchFilter)this.SearchFilter;
            // The cap comes before the flag tests. For example, if 100 orders match the text and
            // 30 of them are completed, excluding completed orders leaves 70, even if further
            // matching orders exist beyond the first 100.
            foreach (Order order in sales.Take(100))
            {
                
                bool add = true;
                // When this flag is set, completed and abandoned orders are dropped.
                if(add && performedSalesSearchLevel.HasFlag(SalesOrderSearchFilter.ExcludeCompletedOrders))
                {
                    if(order.Status == Order.OrderStatus.Completed || order.Status == Order.OrderStatus.Abandoned)
                    {
                        add = false;
                    }
                }

                if (add && performedSalesSearchLevel.HasFlag(SalesOrderSearchFilter.ManagedOnly))
                {
                    // Keeps the order only if it has at least one Subgrp line; this runs a
                    // separate OrderItem lookup for each order.
                    add = session.DBData.GetTable<OrderItem>().Any(x => x.OrderNo == order.OrderNo && x.Type == OrderItem.ItemType.Subgrp);
                }

                if (add && performedSalesSearchLevel.HasFlag(SalesOrderSearchFilter.NonFullyPackedOnly))
                {
                    // Keeps the order only if some allocated Stock or Sale line has fewer units
                    // packed than ordered; for example, Quantity 5 with QuantityPacked 3
                    // qualifies.
                    add = session.DBData.GetTable<OrderItem>().Any(x => x.OrderNo == order.OrderNo && x.QuantityPacked < x.Quantity && (x.Type == OrderItem.ItemType.Stock || x.Type == OrderItem.ItemType.Sale) && x.Status == OrderItem.ItemStatus.Allocated);
                }

                if (add)
                {
                    CommonData.Models.SearchResult result = searchHelper.BuildSearchResult(order.OrderNo, order.Acct, order.AcctName, 
                        order.DelAddress, order.DelPCode, order.Contact);
                    Results.Add(result);
                }
            }
        }
    }
}
