/*
 * Supplies localised texts for sales allocation: stock and quantity errors, empty groups, screen
 * titles, order status and order labels.
 */
namespace elsaRa.Mobile.AppBusinessServices.Allocations.Sales
{
    public interface ISalesAllocationTextManager
    {
        string GetInsufficientStock();
        string GetItemAlreadyOnContract();
        string GetQuantityMustBeNumeric();
        string GetQuantityIsMoreThanOutstanding();
        string GetNoItemsForGroup();
        string GetSalesAllocation();
        string GetSalesLoading();
        string GetSalesPacking();
        string GetThisOrderIsStatus();        
        string GetEntityContainsNoGroupItems();
        string GetOrder();        
    }
}
