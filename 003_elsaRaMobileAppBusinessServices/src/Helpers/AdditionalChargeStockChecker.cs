/*
 * Decides whether an item can be added to a contract as an additional charge, counting the charges
 * already waiting in a pending list so that repeated adds of the same item are checked against
 * their combined quantity. A unique item already pending is refused first. Quotes skip the check
 * when the NoQuoteStockCheck system option is set. Otherwise the summed quantity goes to the
 * availability helper with the contract's dates and number.
 */
using System.Collections.Generic;
using System.Linq;
using elsaRa.Mobile.AppBusinessServices.Interfaces;
using elsaRa.Mobile.AppBusinessServices.OffHire.AdditionalCharges;
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Helpers
{
    /// <summary>
    /// Check stock for additional charges, mainly so stock isn't over allocated when adding a load of the same item in a short space of time.
    /// </summary>
    class AdditionalChargeStockChecker
    {
        private readonly IAppServices session;
        private readonly IStockItemAvailabilityHelper availabilityHelper;

        public AdditionalChargeStockChecker(IAppServices session, IStockItemAvailabilityHelper availabilityHelper)
        {
            this.session = session;
            if (availabilityHelper != null)
            {
                this.availabilityHelper = availabilityHelper;
            }
        }

        public StockItemEnums.ItemAvailability CheckStockContract(string itemNo, double quantity, bool itemUnique, Contract contract, string groupRecId, List<AddedAdditionalCharge> pendingItems, bool returnAvailOffline = true)
        {
            if (itemUnique && pendingItems.Exists(x => x.ItemNo == itemNo))
            {
                return StockItemEnums.ItemAvailability.NotAvailable;
            }

            if (contract.Status == Contract.StatusEnum.Quote && session.SystemOptions.NoQuoteStockCheck)
            {
                return StockItemEnums.ItemAvailability.Available;
            }

            // Pending quantities for the same item are added to the requested one, e.g. pending 2
            // and 3 plus a request of 1 gives 6 to check.
            var currentQuantity = pendingItems.Where(x => x.ItemNo == itemNo).Sum(x => x.Quantity);
            var totalQuantity = quantity + currentQuantity;

            return availabilityHelper.CheckAvailability(itemNo, totalQuantity, contract.StartDate, contract.EndDate, 
                groupRecId, true, false, contract.ContNo, returnAvailOffline);
        }
    }
}
