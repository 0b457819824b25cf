namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// The result of a customer search from the server
    /// </summary>
    public class CustomerSearchResult
    {
        /// <summary>
        /// The customer code
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// The name of the customer
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The param set that the customer is on, i.e. Hire Mode Service
        /// </summary>
        public string ParmSet { get; set; }
        /// <summary>
        /// Two default email addresses returned with the customer search result, one for the
        /// customer and one for services.
        /// </summary>
        public string CustomerDefaultEmail { get; set; }
        public string ServiceDefaultEmail { get; set; }
    }
}
