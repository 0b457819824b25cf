/*
 * Declares one parameterless text for the items-left display.
 */
namespace elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeInterfaces;

public interface IStockTakeTextManager
{
    string ItemsLeft();
}
