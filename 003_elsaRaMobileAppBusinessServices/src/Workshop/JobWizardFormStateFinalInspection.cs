/*
 * Holds one final-inspection test result for a job item: its status, the test's name and code, the
 * item's number, serial and description, and the record IDs that tie it to the job, job item and
 * test entry.
 */
using elsaRa.Mobile.CommonData.Enums;
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class JobWizardFormStateFinalInspection : ModelBase
    {
        public JobWizardFormStateFinalInspection()
        {
        }

        public JobItemTestsEnum.Status Status { get; set; }

        public string TestName { get; set; }

        public string TestCode { get; set; }

        public string ItemNo { get; set; }

        public string SerialNo { get; set; }

        public string ItemDesc { get; set; }

        public string JobItemTestsRecid { get; set; }

        public string JobRecid { get; set; }

        public string JobNo { get; set; }

        public string JobItemRecid { get; set; }

    }
}
