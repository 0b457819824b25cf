/*
 * Pairs a depot code with an item number as one search row.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class StkDepotSearchResult
    {
        public string Code { get; set; }
        public string ItemNo { get; set; }
    }
}
