/*
 * Numbers the kinds of action, from off-hire contracts and workshop jobs to timesheet checks,
 * signatures and travel.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum ActionType
    {
        OffhireContract = 1,
        WorkShopJob = 2,
        Test = 3,
        Collection = 4,
        Exchange = 5,
        Delivery = 6,
        ServiceBookOut = 7,
        ServiceBookIn = 8,
        TimesheetDefectSignature = 9,
        TimesheetCustomerSignature = 10,
        TimesheetOperatorSignature = 11,
        TimesheetOnSiteCheckFail = 12,
        TimesheetOnSiteCheckPass = 13,
        TimesheetTravelCheckFail = 14,
        TimesheetTravelCheckPass = 15,
        TimesheetInternalJob = 16,
        TimesheetOnSiteSignature = 17,
        ContractSignature = 18,
        OffHireSignature = 19,
        OnSiteTravel = 20,
        OffSiteTravel = 21,
        DeliveryDefectSignature = 22,
        SiteVisit = 23,
        DepotTransfer = 24,
        CollectCrossHire = 25,
        /// <summary>
        /// Has no explicit value, so it takes 26, and Note and Status follow as 27 and 28;
        /// inserting a member before them shifts those numbers.
        /// </summary>
        SequenceGroupCollectDelivery,
        Note,
        Status
    }
}
