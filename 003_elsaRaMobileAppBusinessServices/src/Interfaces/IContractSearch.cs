/*
 * Declares contract search in two forms: a plain one and a generic one that repeats every member
 * and adds SortItems over a List<T>.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using elsaRa.Mobile.CommonData.Models;
using System;
using System.Collections.Generic;

namespace elsaRa.Mobile.AppBusinessServices.Interfaces;

public interface IContractSearch
{
    event EventHandler FormStateChanged;
    event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchContract;
    Contract Contract { get; }
    bool ContractLoaded { get; }
    bool SearchForContract(string contNo);
}

/// <summary>
/// This does not extend IContractSearch, so a class that wants both must implement each member of
/// each.
/// </summary>
public interface IContractSearch<T>
{
    event EventHandler FormStateChanged;
    event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchContract;
    Contract Contract { get; }
    bool ContractLoaded { get; }
    bool SearchForContract(string contNo);
    List<T> SortItems(List<T> items);
}
