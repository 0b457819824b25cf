/*
 * Plain holder for the values an about screen displays: server, user, depot, app and service
 * versions, and product type.
 */
namespace elsaRa.Mobile.Core.FormState
{
    public class AboutFormState
    {
        public string Server { get; set; }

        public string Username { get; set; }

        public string Depot { get; set; }

        public string AppVersion { get; set; }
        public string ServiceVersion { get; set; }
        public string ProductType { get; set; }
    }
}
