/*
 * Lookup row pairing an account and name with customer and service default email addresses.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class LookUpDTO
    {
        public string Acct { get; set; }
        public string Name { get; set; }
        public string CustomerDefaultEmail { get; set; }
        public string ServiceDefaultMobileEmail { get; set; }
    }
}
