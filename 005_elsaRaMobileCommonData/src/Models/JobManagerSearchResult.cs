/*
 * Search result with a code, name and user name, each empty rather than null by default.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class JobManagerSearchResult
    {
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;
    }
}
