/*
 * A fuel item row tied to a contract item RecId and a contract number. Every string starts empty
 * rather than null, so readers need no null checks.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class StockFuelUnconfirmedItems : ModelBase
    {
        #region Properties

        public string ItemNo { get; set; } = string.Empty;

        public string GrpCode { get; set; } = string.Empty;

        public string ItemDescription { get; set; } = string.Empty;

        public string CIRecId { get; set; } = string.Empty;

        public string ContNo { get; set; } = string.Empty;

        #endregion Properties

    }
}
