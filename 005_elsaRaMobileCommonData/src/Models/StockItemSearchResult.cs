using elsaRa.Mobile.CommonData.Enums;

namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// Stock item found by the depot transfer allocation search; Unique is held as 0 or 1.
    /// </summary>
    public class StockItemSearchResult : ModelBase
    {
        public string RecId { get; set; }
        public string ItemNo { get; set; }
        public string Description { get; set; }
        public string SerialNo { get; set; }
        public string SubGroup { get; set; }
        public string GrpCode { get; set; }
        public int Unique { get; set; }
        public StockItemEnums.ItemType Type { get; set; }
        public string ServicesOverridden { get; set; }
    }
}
