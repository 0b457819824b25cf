namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// The address of the depot from the server
    /// </summary>
    public class DepotAddress
    {
        /// <summary>
        /// The depot name
        /// </summary>
        public string CoName { get; set; }
        /// <summary>
        /// Address line 1
        /// </summary>
        public string Addr1 { get; set; }
        /// <summary>
        /// Address line 2
        /// </summary>
        public string Addr2 { get; set; }
        /// <summary>
        /// Address line 3
        /// </summary>
        public string Addr3 { get; set; }
        /// <summary>
        /// Address line 4
        /// </summary>
        public string Addr4 { get; set; }
        /// <summary>
        /// The postcode for the depot
        /// </summary>
        public string PostCode { get; set; }
        /// <summary>
        /// The telephone number for this depot
        /// </summary>
        public string Telephone { get; set; }
        /// <summary>
        /// The fax number for this depot
        /// </summary>
        public string Facsimile { get; set; }
        /// <summary>
        /// The email address for this depot
        /// </summary>
        public string Email { get; set; }
    }
}
