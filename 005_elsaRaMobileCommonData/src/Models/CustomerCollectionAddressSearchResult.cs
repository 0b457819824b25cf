/*
 * Holds two search-result shapes for customer addresses. The first carries a code and one combined
 * address string. The second splits the address into lines, post code and country, and adds
 * contact, phone, email and name fields.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class CustomerCollectionAddressSearchResult
    {
        public string Code { get; set; }
        public string Adddress { get; set; }
    }

    public class CustomerAddressLinesSearchResult
    {
		/// <summary>
		/// Code is the only string here without an initializer, so it stays null until it is set.
		/// Every other string starts empty rather than null.
		/// </summary>
		public string Code { get; set; }
		public string Addr1 { get; set; } = string.Empty;
		public string Addr2 { get; set; } = string.Empty;
		public string Addr3 { get; set; } = string.Empty;
		public string Addr4 { get; set; } = string.Empty;
		public string Addr5 { get; set; } = string.Empty;
		public string PostCode { get; set; } = string.Empty;
		public string CountryID { get; set; } = string.Empty;
		public string ContactPerson { get; set; } = string.Empty;
		public string TelNo { get; set; } = string.Empty;
		public string Address { get; set; } = string.Empty;
		public string Contact { get; set; } = string.Empty;
		public string MobileNumber { get; set; } = string.Empty;
		public string Email { get; set; } = string.Empty;
		public string Name { get; set; } = string.Empty;
	}
}
