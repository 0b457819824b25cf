using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    /// <summary>
    /// Helper methods for tracking recent items
    /// </summary>
    public class RecentItemHelper
    {
        /// <summary>
        /// The table keeps at most this many rows: 19 older items plus the new one.
        /// </summary>
        const int RecentItemCount = 20;

        /// <summary>
        /// Adds hire contract to recent items
        /// </summary>
        /// <param name="session">Current session</param>
        /// <param name="contract">Hire contract to add</param>
        public static void AddContract(IAppServices session, Contract contract)
        {
            // A null record is ignored and the table is left unchanged.
            if (contract != null)
            {
                var item = new RecentItem(RecentItem.TypeEnum.HireContract, contract.ContNo, contract.ContNo,
                    $"{ contract.Acct } - { contract.AcctName }");
                SaveRecentItem(session, item);
            }
        }

        /// <summary>
        /// Adds sales order to recent items
        /// </summary>
        /// <param name="session">Current session</param>
        /// <param name="order">Sales order to add</param>
        public static void AddSalesOrder(IAppServices session, Order order)
        {
            if (order != null)
            {
                var item = new RecentItem(RecentItem.TypeEnum.SalesOrder, order.OrderNo, order.OrderNo,
                    $"{ order.Acct } - { order.AcctName }");
                SaveRecentItem(session, item);
            }
        }

        /// <summary>
        /// Adds stock item to recent items
        /// </summary>
        /// <param name="session">Current session</param>
        /// <param name="stockItem">Stock item to add</param>
        public static void AddStockItem(IAppServices session, StockItem stockItem)
        {
            if (stockItem != null)
            {
                var item = new RecentItem(RecentItem.TypeEnum.StockItem, stockItem.ItemNo, stockItem.ItemNo,
                    stockItem.Description);
                SaveRecentItem(session, item);
            }
        }

        /// <summary>
        /// Adds works order to recent items
        /// </summary>
        /// <param name="session">Current session</param>
        /// <param name="worksOrder">Works order to add</param>
        public static void AddWorksOrder(IAppServices session, WorksOrder worksOrder, string orderTypeName)
        {
            if (worksOrder != null)
            {
                var item = new RecentItem(RecentItem.TypeEnum.WorksOrder,
                    worksOrder.JobNo, worksOrder.JobNo,
                    $"{ orderTypeName } - { worksOrder.JobDate.ToShortDateString() }");
                SaveRecentItem(session, item);
            }
        }

        /// <summary>
        /// Adds proof of delivery to recent items
        /// </summary>
        /// <param name="session">Current session</param>
        /// <param name="pod">Proof of delivery to add</param>
        public static void AddProofOfDel(IAppServices session, ProofOfDel pod)
        {
            if (pod != null)
            {
                // Any type other than Collection or Exchange is recorded as a delivery.
                RecentItem.TypeEnum type = RecentItem.TypeEnum.Delivery;
                if (pod.Type == ProofOfDel.ProofOfDelType.Collection)
                {
                    type = RecentItem.TypeEnum.Collection;
                }
                else if (pod.Type == ProofOfDel.ProofOfDelType.Exchange)
                {
                    type = RecentItem.TypeEnum.Exchange;
                }

                // Documents are keyed by number, so DocNo is turned into text for both target and
                // key.
                var item = new RecentItem(type, pod.DocNo.ToString(), pod.DocNo.ToString(),
                    $"{ pod.Acct } - { pod.AcctName }");
                SaveRecentItem(session, item);
            }
        }

        /// <summary>
        /// Updates recent item table, replacing items as required by history
        /// </summary>
        /// <param name="session">Current session</param>
        /// <param name="item">Item to add to recent item table</param>
        private static void SaveRecentItem(IAppServices session, RecentItem item)
        {
            // Drops any older entry with the same type and target, so reopening a record moves it
            // to the top instead of repeating it. Only the newest 19 others survive.
            var newRecentItems = session.DBData.GetTable<RecentItem>()
                .Where(i => i.Type != item.Type || i.Target != item.Target)
                .OrderByDescending(i => i.CreationDate)
                .Take(RecentItemCount - 1)
                .ToList();

            // The new item goes first, so list order is newest first whatever its creation date.
            newRecentItems.Insert(0, item);

            // The table is flushed with this list, so items beyond the limit are removed there.
            session.DBData.Flush(newRecentItems);
        }
    }
}
