/*
 * Search row with account number, account name and a Parmset string, all null by default.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class OffHireItemsContractsCustomersResults
    {
        public string AccountNumber { get; set; }
        public string AccountName { get; set; }
        public string Parmset { get; set; }
    }
}
