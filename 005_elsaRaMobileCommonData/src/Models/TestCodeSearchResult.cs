namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Test definition found by the test code search.
    /// </summary>
    public class TestCodeSearchResult : ModelBase
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public decimal Inspection { get; set; }
    }
}
