/*
 * Report kinds numbered implicitly 0 to 16. Many names match EmailType, but the numbers differ:
 * Timesheet is 6 here and 0 there, so a cast between the two enums changes the kind.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public enum ReportTypeEnum
    {
        CollectionNote = default,
        DeliveryNote,
        ExchangeNote,
        WrkJobSheet,
        OffHireNote,
        ServiceVisit,
        Timesheet,
        TestCert,
        MobileTimeSheet,
        SODeliveryNote,
        JM_HOP_DeliveryNote,
        JM_CollectionNote,
        JM_SOP_DeliveryNote,
        WorkshopDeliveryNote,
        WorkshopCollectionNote,
        TestCertExt,
        ExtendedTestDefinition,
    }
}
