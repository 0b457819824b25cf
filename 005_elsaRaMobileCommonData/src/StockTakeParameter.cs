/*
 * Data for one stock-take line: record id, two count references, whether a count exists, item
 * number and counted quantity after.
 */
namespace elsaRa.Mobile.CommonData
{
    public class StockTakeParameter
    {
        #region Proeprties

        public string ElsaRaRecId { get; set; }

        public string CountReference1 { get; set; }

        public string CountReference2 { get; set; }

        public bool HasCount { get; set; }

        public string ItemNo { get; set; }

        public double CountQtyAfter { get; set; }

        #endregion
    }
}
