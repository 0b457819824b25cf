/*
 * Holds DRNLCode, DRNLCC and DRNLDept, each starting as an empty string rather than null.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class FARNominalCodes
    {
        public string DRNLCode { get; set; } = string.Empty;
        public string DRNLCC { get; set; } = string.Empty;
        public string DRNLDept { get; set; } = string.Empty;
    }
}
