/*
 * A search result that carries its payload as one serialized string.
 */
namespace elsaRa.Mobile.CommonData.Interfaces
{
    public interface ISearchResult
    {
        string SerializedData { get; set; }
    }
}
