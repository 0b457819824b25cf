/*
 * URL with a display name; both are null until assigned.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class LinkedURL
    {
        public string URL { get; set; }
        public string  Name { get; set; }
    }
}
