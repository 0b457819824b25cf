/*
 * Declares an online item load for a depot and a username that returns nothing.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Stock.StockTake.StockTakeInterfaces;

public interface IStockTakeHelper
{
    void LoadItemsOnline(string depot, string username);
}
