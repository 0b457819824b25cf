namespace elsaRa.Mobile.AppBusinessServices.Search.HelperItems
{
    /// <summary>
    /// Status filter passed as the searchFilter of a workshop search. StatusComplete keeps jobs of
    /// every status, complete ones included, so a job list can show their completion flags; it has
    /// the value of WorkshopSearchFilter.ActiveFilter, which neither the NotComplete nor the Tuned
    /// check of the offline search matches.
    /// </summary>
    public enum StatusFilterType
    {
        StatusComplete = 1
    }
}
