using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.Models;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;
using System.Collections.Generic;
using System.Linq;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    /// <summary>
    /// Stock checker for allocation, stores the current quantity of each item and uses that when checking stock availability
    /// </summary>
    class AllocationStockChecker
    {
        /// <summary>
        /// The availability helper stays null if null is passed, and the final checks would then
        /// throw.
        /// </summary>
        private readonly IAppServices session;
        private readonly IStockItemAvailabilityHelper availabilityHelper;

        public AllocationStockChecker(IAppServices session, IStockItemAvailabilityHelper availabilityHelper)
        {
            this.session = session;
            if (availabilityHelper != null)
            {
                this.availabilityHelper = availabilityHelper;
            }
        }

        /// <summary>
        /// Check stock for a contract
        /// </summary>
        /// <param name="itemNo">The item to check</param>
        /// <param name="quantity">How many to check for</param>
        /// <param name="itemUnique">Whether the item is unique</param>
        /// <param name="contract">The contract the item is going on</param>
        /// <param name="groupRecId">The group recid of the item</param>
        /// <param name="pendingItems">List of the current pending items to check against</param>
        /// <returns></returns>
        public StockItemEnums.ItemAvailability CheckStockContract(string itemNo, double quantity, bool itemUnique, Contract contract, string groupRecId, List<PendingItem> pendingItems, bool returnAvailOffline = true)
        {
            // Contracts report NotAvailable for a duplicate unique item, while orders below report
            // AlreadyUsed.
            if (itemUnique && pendingItems.Exists(x => x.ItemNo == itemNo))
            {
                return StockItemEnums.ItemAvailability.NotAvailable;
            }

            if (contract.Status == Contract.StatusEnum.Quote && session.SystemOptions.NoQuoteStockCheck)
            {
                return StockItemEnums.ItemAvailability.Available;
            }

            // Pending lines for the same item are totalled; with none the sum is 0 and only the
            // new quantity is checked.
            var currentQuantity = pendingItems.Where(x => x.ItemNo == itemNo).Sum(x => x.Quantity);
            var totalQuantity = quantity + currentQuantity;

            return availabilityHelper.CheckAvailability(itemNo, totalQuantity, contract.StartDate, contract.EndDate, 
                groupRecId, true, false, contract.ContNo, returnAvailOffline);
        }

        /// <summary>
        /// Check stock for an order
        /// </summary>
        /// <param name="itemNo">The item to check</param>
        /// <param name="quantity">How many to check for</param>
        /// <param name="itemUnique">Whether the item is unique</param>
        /// <param name="order">The order the item is going on</param>
        /// <param name="groupRecId">The group recid of the item</param>
        /// <param name="pendingItems">List of the current pending items to check against</param>
        /// <returns></returns>
        public StockItemEnums.ItemAvailability CheckStockOrder(string itemNo, double quantity, bool itemUnique, Order order, string groupRecId, 
            List<PendingItem> pendingItems)
        {
            // The order variant returns AlreadyUsed for a unique item already pending, unlike the
            // contract check.
            if (itemUnique && pendingItems.Exists(x => x.ItemNo == itemNo))
            {
                return StockItemEnums.ItemAvailability.AlreadyUsed;
            }

            if (order.Status == Order.OrderStatus.Quote && session.SystemOptions.NoQuoteStockCheck)
            {
                return StockItemEnums.ItemAvailability.Available;
            }

            var currentQuantity = pendingItems.Where(x => x.ItemNo == itemNo).Sum(x => x.Quantity);
            var totalQuantity = quantity + currentQuantity;

            // Orders are checked without contract dates or a contract number, using the shorter
            // overload.
            return availabilityHelper.CheckAvailability(itemNo, totalQuantity, groupRecId);
        }


        /// <summary>
        /// More efficient than using a tuple or creating a class to use another helper
        /// </summary>
        internal class PendingItem
        {
            /// <summary>
            /// Parameter constructor
            /// </summary>
            /// <param name="itemNo">The item number of the item</param>
            /// <param name="quantity">The quantity of the item</param>
            public PendingItem(string itemNo, double quantity)
            {
                ItemNo = itemNo;
                Quantity = quantity;
            }

            /// <summary>
            /// Parameterless constructor leaves ItemNo null and Quantity 0.
            /// </summary>
            public PendingItem() { }

            /// <summary>
            /// Item number of item
            /// </summary>
            public string ItemNo { get; set; }

            /// <summary>
            /// How many of item
            /// </summary>
            public double Quantity { get; set; }
        }
    }
}
