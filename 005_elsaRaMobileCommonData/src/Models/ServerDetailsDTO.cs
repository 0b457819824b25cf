/*
 * Carries a server name, a data database, a user name and a password as four strings.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class ServerDetailsDTO
    {
        public string elsaRaServer { get; set; }

        public string elsaRaDataDB { get; set; }

        public string elsaRaUserName { get; set; }

        public string elsaRaPassword { get; set; }
    }
}
