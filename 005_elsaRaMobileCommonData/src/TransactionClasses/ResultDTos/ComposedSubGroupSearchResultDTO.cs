/*
 * Pairs a composed sub-group search hit with its full details.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class ComposedSubGroupSearchResultDTO
    {
        public ComposedSubGroupSearchResult SearchResult { get; set; }
        public ComposedSubGroupDetails ComposedSubGroupDetails { get; set; }
    }
}
