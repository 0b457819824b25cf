/*
 * Gives each kind of record in the mobile download an int code. The first block uses 0 through 29,
 * each once. The second block adds alias names that reuse those values, so several names can stand
 * for one number.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public enum DownloadItemTypeEnum
    {
        /// <summary>
        /// Unknown is 0, so default(DownloadItemTypeEnum) and an unmapped zero read as Unknown, and
        /// equally as NotSet.
        /// </summary>
        Unknown = 0,
        StockItem = 1,
        HireContract = 2,
        SalesOrder = 3,
        WorksOrder = 4,
        ProofOfDelivery = 5,
        FitterBooking = 6,
        Test = 7,
        CostGroup = 8,
        TSParm = 9,
        ServiceVisit = 10,
        LookUp = 11,
        WorkshopJobType = 12,
        DownloadWorkshopJobCreationDetails = 13,
        DepotTransfer = 14,
        Defects = 15,
        OperatedPlant = 16,
        TestCodes = 17,
        CrossHires = 18,
        OperatedPlantCalendar = 19,
        ServiceInfo = 20,
        StockComposition = 21,
        CorporateCreateWorkshopJobs = 22,
        DownloadJobManagers = 23,
        DamageCodes = 24,
        CustomerAccounts = 25,
        DepotTransferCorp = 26,
        TestDefCustomLink = 27,
        TestDefCustomOverall = 28,
        TestDefCustomLine = 29,

        // Further names the download code uses for the kinds above; each takes the value of the
        // kind it names, so a record type from the server reads the same under either name.
        NotSet = Unknown,
        Contract = HireContract,
        POD = ProofOfDelivery,
        Delivery = ProofOfDelivery,
        Order = SalesOrder,
        Stock = StockItem,
        /// <summary>
        /// Because Job, WorkshopJob and WorksOrder are the same value 4, one switch cannot have
        /// case labels for two of them; the compiler rejects duplicate case values.
        /// </summary>
        Job = WorksOrder,
        WorkshopJob = WorksOrder,
        CostGroups = CostGroup,
        Timesheet = TSParm,
        ServiceVisits = ServiceVisit,
        DownloadLookUp = LookUp,
        JobCreationDetails = DownloadWorkshopJobCreationDetails,
        DepotTransferDownload = DepotTransfer,
        DepotTransferAllocationRequest = DepotTransferCorp,
        DefectsDownload = Defects,
        OperatedPlantDownload = OperatedPlant,
        TestCodesDownload = TestCodes,
        /// <summary>
        /// ToString on a value with several names may return any of them, e.g. 18 may print
        /// CrossHires, CrossHire or CrosshireDownload.
        /// </summary>
        CrossHire = CrossHires,
        CrosshireDownload = CrossHires,
        OperatedPlantMyCalendarDownload = OperatedPlantCalendar,
        ServiceInfoDownload = ServiceInfo,
        StockDepotComposition = StockComposition,
        CorporateCreateWorkshopJob = CorporateCreateWorkshopJobs,
        CreateWorkshopJob = CorporateCreateWorkshopJobs,
    }
}
