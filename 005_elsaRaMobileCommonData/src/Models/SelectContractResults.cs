/*
 * Holds a contract number, an item number and a contract details text for one result.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class SelectContractResults
    {
        #region Properties

        public string ContNo { get; set; }

        public string ItemNo { get; set; }

        public string ContractDetails { get; set; }

        #endregion
    }
}
