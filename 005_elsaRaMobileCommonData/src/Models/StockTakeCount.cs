namespace elsaRa.Mobile.CommonData.Models
{
    /// <summary>
    /// A count entered against a stock take line, linked by the line's ElsaRaRecId.
    /// </summary>
    public class StockTakeCount : ModelBase
    {
        public string StockTakeElsaRaRecId { get; set; }
        public string Reference1 { get; set; }
        public string Reference2 { get; set; }
        public double Count { get; set; }
    }
}
