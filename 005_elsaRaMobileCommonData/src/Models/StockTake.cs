namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// A stock take line downloaded for a user; ElsaRaRecId is the server's record id.
    /// </summary>
    public class StockTake : ModelBase
    {
        public string ElsaRaRecId { get; set; }
        public string Username { get; set; }
        public string ItemNo { get; set; }
        public string Barcode { get; set; }
        public string SerialNo { get; set; }
        public string Description { get; set; }
        public string TypeName { get; set; }
        public string Depot { get; set; }
        public string Location { get; set; }
        public string Bin { get; set; }
        public bool Unique { get; set; }
        public bool Counted { get; set; }
        public double CountBefore { get; set; }
    }
}
