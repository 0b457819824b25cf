/*
 * A fuel item row with its item number, group code and description. Each string starts empty
 * rather than null.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class StockFuelItems : ModelBase
    {
        #region Properties

        public string ItemNo { get; set; } = string.Empty;

        public string GrpCode { get; set; } = string.Empty;

        public string ItemDescription { get; set; } = string.Empty;
        #endregion Properties

    }
}
