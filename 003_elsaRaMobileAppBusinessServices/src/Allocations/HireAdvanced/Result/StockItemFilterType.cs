namespace elsaRa.Mobile.AppBusinessServices.Allocations.HireAdvanced.Result
{
    /// <summary>
    /// The filter an allocation screen hands to the advanced stock item search. Its values are
    /// read there as StockItemSearchFilter flags: any item matching the text, with no active or
    /// unique filter, is 0.
    /// </summary>
    public enum StockItemFilterType
    {
        AnyItemWildCard = 0
    }
}
