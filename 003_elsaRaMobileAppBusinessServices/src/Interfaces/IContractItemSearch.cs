/*
 * Declares a bool item search and an event carrying ShowContItemAdvancedSearchEventArgs.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IContractItemSearch
{
    event EventHandler<ShowContItemAdvancedSearchEventArgs> ShowAdvancedSearchItem;
    bool SearchForItem(string itemNo);
}
