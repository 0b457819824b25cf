namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Parameters used for setting the ShowIncompleteWarning state of an ItemPassTest
    /// </summary>
    public class StartSavingIncompleteTestParameters
    {
        /// <summary>
        /// Identifies the item test by test code, item and tester.
        /// </summary>
        public string TestCode { get; set; }
        public string ItemNo { get; set; }
        public string Tester { get; set; }
    }
}
