/*
 * A search hit for a composed sub-group, exposed through ISearchResult, that carries its code, its
 * name and an opaque SerializedData string.
 */
using elsaRa.Mobile.Common;
using elsaRa.Mobile.CommonData.Interfaces;

namespace elsaRa.Mobile.CommonData.Models
{
    public class ComposedSubGroupSearchResult : ModelBase, ISearchResult
    {
        public string GroupCode { get; set; }

        public string Name { get; set; }

        public string SerializedData { get; set; }
    }
}
