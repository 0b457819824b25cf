namespace elsaRa.Mobile.Core.Options.MobileSystemOptions
{
    /// <summary>
    /// The filter an advanced search opened from a screen starts with.
    /// </summary>
    public enum SearchFilterType
    {
        ProofOfDelivery = 0
    }
}
