/*
 * Declares a job search by number that returns a bool, and an event that requests an advanced
 * search.
 */
using elsaRa.Mobile.AppBusinessServices.EventArgClasses;
using System;

namespace elsaRa.Mobile.AppBusinessServices.Search;

public interface IJobSearch
{
    event EventHandler<ShowAdvancedSearchEventArgs> ShowAdvancedSearchJob;
    bool SearchForJob(string jobNo);
}
