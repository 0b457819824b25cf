/*
 * Maps one test on a works order item to a SQLite row, holding the ids InspParItem and InspRecID
 * alongside JobNo and the test code.
 */
using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    public class WorksOrderItemTest : ModelBase
    {
        /// <summary>
        /// Only three numbers exist: WaitingTest 0, Passed 1, Failed 2; pending, Outstanding and
        /// Yet_Test are all 0, matching the job test status scale.
        /// </summary>
        public enum TestStatus
        {
            WaitingTest,
            Passed,
            Failed,
            pending = WaitingTest,
            Outstanding = WaitingTest,
            Yet_Test = WaitingTest
        }

        [Collation("nocase")]
        public string InspParItem { get; set; }

        [Collation("nocase")]
        public string InspRecID { get; set; }

        [Collation("nocase")]
        public TestStatus Status { get; set; }

        [Collation("nocase")]
        public string TestCode { get; set; }

        [Collation("nocase")]
        public string Title { get; set; }

        [Collation("nocase")]
        public string TESTTPL { get; set; }

        [Collation("nocase")]
        public string JobNo { get; set; }

        public bool Inspection { get; set; }
        public bool ExtendedTestDef { get; set; }
    }
}
