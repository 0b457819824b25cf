/*
 * Declares order search with the loaded Order, a loaded flag, a form-state event and an event that
 * requests an advanced search.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.AppBusinessServices.Models;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IOrderSearch
{
    event EventHandler FormStateChanged;
    event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchOrder;
    Order Order { get; }
    bool OrderLoaded { get; }
    bool SearchForOrder(string orderNo);
}
