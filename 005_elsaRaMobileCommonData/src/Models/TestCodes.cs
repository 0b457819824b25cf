namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// The test codes as downloaded, kept as one JSON text.
    /// </summary>
    public class TestCodes : ModelBase
    {
        public string SerializedTestCodes { get; set; }
    }
}
