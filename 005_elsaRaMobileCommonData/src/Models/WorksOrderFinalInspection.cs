/*
 * Holds one final-inspection test result for a works order item, linked by job and item record
 * ids; its Status uses the waiting 0, passed 1, failed 2 scale.
 */
using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.CommonData.Models
{
    public class WorksOrderFinalInspection : ModelBase
    {
        public JobItemTestsEnum.Status Status { get; set; }
        public string TestName { get; set; }
        public string TestCode { get; set; }
        public string ItemNo { get; set; }
        public string SerialNo { get; set; }
        public string ItemDesc { get; set; }

        public string JobItemTestsRecid { get; set; }
        public string JobNo { get; set; }
        public string JobRecid { get; set; }
        public string JobItemRecid { get; set; }

    }
}
