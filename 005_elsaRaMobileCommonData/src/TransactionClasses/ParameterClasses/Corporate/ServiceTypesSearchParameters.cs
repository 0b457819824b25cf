/*
 * Plain request data for a service type search: search text, depot, user name and a Download flag,
 * all unset by default.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses.Corporate
{
    /// <summary>
    /// Parameter object for corporate.servicetype.search
    /// </summary>
    public class ServiceTypesSearchParameters
    {
        public string SearchText { get; set; }
        public string Depot { get; set; }
        public bool Download { get; set; }
        public string UserName { get; set; }
    }
}
