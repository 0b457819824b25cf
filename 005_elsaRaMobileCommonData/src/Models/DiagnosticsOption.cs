using SQLite;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// The diagnostics options for stock developer settings screen
    /// </summary>
    public class DiagnosticsOption
    {
        /// <summary>
        /// The settings ConstName on Imperium
        /// </summary>
        public string ConstName { get; set; }
        /// <summary>
        /// The settings value
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// The settings parmset (stock configuration) number
        /// </summary>
        public string ParmSet { get; set; }
    }

    /// <summary>
    /// A diagnostics test result item - passed from the server
    /// </summary>
    public class DiagnosticsTestResultItem
    {
        /// <summary>
        /// The test's name
        /// </summary>
        public string TestName { get; set; }
        /// <summary>
        /// The description of the test
        /// </summary>
        public string TestDescription { get; set; }
        /// <summary>
        /// The result of the test, "Pass" or "Fail"
        /// </summary>
        public string TestResultDescription { get; set; } = string.Empty;
        /// <summary>
        /// Whether the test has passed or not
        /// </summary>
        public bool HasTestPassed { get; set; }
        /// <summary>
        /// The test result, "Pass" or "Fail"
        /// </summary>
        public string TestResult
        {
            // Derived from HasTestPassed alone, so it can differ from TestResultDescription.
            get
            {
                if (!HasTestPassed) return "Fail";
                return "Pass";
            }
        }
    }

    /// <summary>
    /// A simple in-memory model for connected document selection
    /// to avoid potential sqlite locking
    /// </summary>
    public class DocumentSelectionState : ModelBase
    {
        /// <summary>
        /// The constructor for the document selection state
        /// </summary>
        public DocumentSelectionState()
        {
            // Created here so WSJDocuments is never null on a new state. It is ignored by SQLite,
            // so it is not stored.
            WSJDocuments = new AttachedDocuments();
        }

        /// <summary>
        /// The attached documents from the WSJ
        /// </summary>
        [Ignore]
        public AttachedDocuments WSJDocuments { get; set; }
    }
}
