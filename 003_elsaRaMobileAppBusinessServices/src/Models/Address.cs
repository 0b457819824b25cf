/*
 * Plain mutable holder for an address: a name, four free-text address lines and a post code.
 */
namespace elsaRa.Mobile.AppBusinessServices.Models
{
    public class Address
    {
        public string AddressName { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        public string Address4 { get; set; }

        public string PostCode { get; set; }
    }
}
