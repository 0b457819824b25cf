namespace elsaRa.Mobile.Common.Constants
{
    /// <summary>
    /// Where an office meter reading came from; a numbering of its own, apart from the corporate
    /// codes.
    /// </summary>
    public enum MeterReadingSourceCodeOfflice
    {
        Contract = 0,
        OnHire,
        WorkshopJobService,
        WorkshopJobRepair,
        MeterReading,
        OffHire,
        GoodsIn,
        OHNC,
        Exchange,
        JobSheetService,
        JobSheetRepair,
        StockMaintenance,
        Timesheet,
        WorkshopJob
    }
}
