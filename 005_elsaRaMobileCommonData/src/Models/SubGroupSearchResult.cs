namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Sub group found by the sub group search.
    /// </summary>
    public class SubGroupSearchResult : ModelBase
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
