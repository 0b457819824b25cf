namespace elsaRa.Mobile.Common.Constants
{
    /// <summary>
    /// Where a corporate meter reading came from, as the source number of its history row.
    /// </summary>
    public enum MeterReadingSourceCodeCorp
    {
        MeterReading = 0,
        OffHire,
        ContractItem,
        ServiceAndRepair,
        WorkshopJob,
        OffhireRequest,
        StockMaintenance,
        ExternalUpdate,
        Suspension
    }
}
