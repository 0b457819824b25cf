/*
 * Describes one service period by Name, TestCode and TestTitle, with an int PeriodType and a
 * FromTemplate flag.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class ServicePeriodDetails
    {
        public string Name { get; set; }
        public string TestCode { get; set; }
        public string TestTitle { get; set; }
        public int PeriodType { get; set; }
        public bool FromTemplate { get; set; }
    }
}
