/*
 * Wraps a single OurOrdNo string as one search result row.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class OurOrdNoSearchResult
    {
        public string OurOrdNo { get; set; }
    }
}
