/*
 * Returns localized messages and titles for sales allocation, loading and packing as direct
 * lookups into the Strings resources, with no state and no required call order.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.Sales;
using elsaRa.Mobile.Common.Resources;

namespace elsaRa.Mobile.Core.Allocation
{
    public class SalesAllocationTextManager : ISalesAllocationTextManager
    {        
        public string GetInsufficientStock()
        {
            return Strings.InsufficientStock;
        }
        
        public string GetItemAlreadyOnContract()
        {
            return Strings.ItemAlreadyOnContract;
        }

        public string GetQuantityMustBeNumeric()
        {
            return Strings.QuantityMustBeNumeric;
        }

        public string GetQuantityIsMoreThanOutstanding()
        {
            return Strings.QuantityIsMoreThanOutstanding;
        }

        public string GetNoItemsForGroup()
        {
            return Strings.NoItemsForGroup;
        }

        public string GetSalesAllocation()
        {
            return Strings.SaleAllocation;
        }

        public string GetSalesLoading()
        {
            return Strings.SaleLoading;
        }

        public string GetSalesPacking()
        {
            return Strings.SalePacking;
        }

        /// <summary>
        /// The raw resource is returned unformatted; ContractSearchEventArgs formats its contract
        /// equivalent with a status name, so callers must do the formatting themselves.
        /// </summary>
        public string GetThisOrderIsStatus()
        {
            return Strings.ThisOrderIsStatus;
        }

        /// <summary>
        /// Returned unformatted; ContractSearchEventArgs fills this same resource with
        /// Strings.Contract as its argument.
        /// </summary>
        public string GetEntityContainsNoGroupItems()
        {
            return Strings.EntityContainsNoGroupItems;
        }

        public string GetOrder()
        {
            return Strings.Order;
        }
    }
}
