/*
 * Holds SNLCode, SNLCC and SNLDept, each starting as an empty string rather than null.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class StockNominalCodes
    {
        public string SNLCode { get; set; } = string.Empty;
        public string SNLCC { get; set; } = string.Empty;
        public string SNLDept { get; set; } = string.Empty;
    }
}
