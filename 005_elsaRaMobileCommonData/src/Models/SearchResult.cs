/*
 * A generic search row holding a value, an extra value, a title and two detail lines, all as
 * strings.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class SearchResult
    {
        public string Value { get; set; }
        public string ExtraValue { get; set; }
        public string Title { get; set; }
        public string Details { get; set; }
        public string Details2 { get; set; }
    }
}
