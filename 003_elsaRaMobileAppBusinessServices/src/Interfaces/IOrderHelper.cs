/*
 * Declares order lookup by number, with or without an explicit offline flag, and committing an
 * AddedItem to an Order.
 */
using elsaRa.Mobile.AppBusinessServices.Allocations.AddItem;
using elsaRa.Mobile.AppBusinessServices.Models;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IOrderHelper
{
    Order GetOrder(string orderNo);
    Order GetOrder(string orderNo, bool useOfflineData);
    void CommitAddItem(Order order, AddedItem item);
}
