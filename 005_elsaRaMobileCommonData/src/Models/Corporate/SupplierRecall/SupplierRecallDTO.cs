namespace elsaRa.Mobile.CommonData.Models.Corporate.SupplierRecall
{
    /// <summary>
    /// A supplier recall on an item. Level and Status hold the numbers of
    /// SupplierRecallEnums.SupplierRecallLevel and SupplierRecallStatus.
    /// </summary>
    public class SupplierRecallDTO : ModelBase
    {
        public string RecId { get; set; }
        public string ItemNo { get; set; }
        public string Description { get; set; }
        public string HyperLink { get; set; }
        public decimal Level { get; set; }
        public decimal? Status { get; set; }
    }
}
