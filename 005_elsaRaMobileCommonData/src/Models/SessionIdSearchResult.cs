/*
 * Wraps one session id string as a search result.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class SessionIdSearchResult : ModelBase
    {
        public string SessionId { get; set; }
    }
}
