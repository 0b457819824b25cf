namespace elsaRa.Mobile.Common.Helpers
{
    /// <summary>
    /// Where an item in service or repair is, as held in a service record's OnSite value. Book-in
    /// writes 0 for the depot, 1 for a repair on site and 2 for other work on site.
    /// </summary>
    public enum LocationStatusEnum
    {
        InDepot = 0,
        OnSite = 2
    }
}
