/*
 * Outcome codes numbered from Success 0 to NoEmailSetup 17. Each member takes one more than the
 * member before it, so the order fixes the numbers.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public enum SendExtendedTestDefResult
    {
        Success = 0,
        NoTestCertSetup,
        CannotFindStatic,
        MissingJobItemRecid,
        MissingJobHeaderRecid,
        CannotFindJobItem,
        CannotfindJobHeader,
        MissingTestResRecid,
        CannotFindTestRes,
        MissingItemno,
        CannotFindStock,
        CannotFindTDMobileSettings,
        CannotFindTDDepot,
        CannotFindTDReport,
        ReportNotSetup,
        MissingDepot,
        CannotFindDepotEmail,
        NoEmailSetup
    }
}
