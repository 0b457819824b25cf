/*
 * Kinds of e-mail, numbered implicitly from Timesheet 0 to ExtendedTestDefinition 18, plus alias
 * names that reuse those numbers.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public enum EmailType
    {
        Timesheet,
        TestCert,
        TravelDefect,
        OnSiteDefect,
        ServiceVisit,
        CollectionNote,
        DeliveryNote,
        ExchangeNote,
        WrkJobSheet,
        OffHireNote,
        MobileTimeSheet,
        SODeliveryNote,
        JM_HOP_DeliveryNote,
        JM_CollectionNote,
        JM_SOP_DeliveryNote,
        ExtendedTestCert,
        WorkshopDeliveryNote,
        WorkshopCollectionNote,
        ExtendedTestDefinition,

        // Further names the e-mail code uses for the kinds above, with the same values.
        TestCertificate = TestCert,
        Travel = TravelDefect,
        OnSite = OnSiteDefect,
        WorkshopJobSheetSummaryEmail = WrkJobSheet,
        SalesOrderDeliveryNote = SODeliveryNote,
        JMDeliveryNote = JM_HOP_DeliveryNote,
        JMCollectionNote = JM_CollectionNote,
        /// <summary>
        /// A new member added after this line without an explicit value would get 15, one more than
        /// SalesOrderJMDelNote, and so collide with ExtendedTestCert.
        /// </summary>
        SalesOrderJMDelNote = JM_SOP_DeliveryNote,
    }

}
