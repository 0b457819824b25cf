/*
 * Holds NLCode, NLCC and NLDept, each starting as an empty string rather than null.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos.Nominals
{
    public class NominalCodes
    {
        public string NLCode { get; set; } = string.Empty;
        public string NLCC { get; set; } = string.Empty;
        public string NLDept { get; set; } = string.Empty;
    }
}
