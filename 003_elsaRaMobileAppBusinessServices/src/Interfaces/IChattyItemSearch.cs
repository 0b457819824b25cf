/*
 * Adds form state change and advanced item search request events to item search.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces
{
    public interface IChattyItemSearch : IItemSearch
    {
        event EventHandler FormStateChanged;
        event EventHandler<ShowAdvancedStockItemSearchEventArgs> ShowAdvancedSearchItem;
    }
}
