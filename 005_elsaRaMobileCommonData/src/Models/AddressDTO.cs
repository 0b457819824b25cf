/*
 * Holds a name, five address lines and a postcode as plain settable strings, with no validation or
 * defaults.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class AddressDTO
    {
        public string Name { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Addr3 { get; set; }
        public string Addr4 { get; set; }
        public string Addr5 { get; set; }
        public string PostCode { get; set; }

    }
}
