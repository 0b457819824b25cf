/*
 * Holds one test due on a job item, keyed by job record ID, job number and item number, with a
 * Passed flag that starts false. The marked text keys compare without regard to case in SQLite.
 */
using elsaRa.Mobile.CommonData.Models;
using SQLite;

namespace elsaRa.Mobile.AppBusinessServices.Workshop
{
    public class JobWizardFormStateTest : ModelBase
    {
        public JobWizardFormStateTest()
        {
        }

        /// <summary>
        /// Copies the parent record, code, inspection flag, extended-definition flag and title from
        /// a WorksOrderItemTest. The test argument must not be null, and MobileRecId and Passed are
        /// left at their defaults.
        /// </summary>
        public JobWizardFormStateTest(string jobRecId, string jobNo, string itemNo, WorksOrderItemTest test)
        {
            JobRecId = jobRecId;
            JobNo = jobNo;
            ItemNo = itemNo;

            ParentRecId = test.InspParItem;
            TestCode = test.TestCode;
            Inspection = test.Inspection;
            ExtendedTestDefinition = test.ExtendedTestDef;
            TestTitle = test.Title;
        }

        [Collation("nocase")]
        public string JobRecId { get; set; }

        [Collation("nocase")]
        public string JobNo { get; set; }

        [Collation("nocase")]
        public string ItemNo { get; set; }

        [Collation("nocase")]
        public string ParentRecId { get; set; }

        [Collation("nocase")]
        public string TestCode { get; set; }

        public bool Passed { get; set; }

        public bool Inspection { get; set; }

        public bool ExtendedTestDefinition { get; set; }

        public string MobileRecId { get; set; }

        public string TestTitle { get; set; }
    }
}
