/*
 * One item line with ordered, collected, returned and this-session quantities. The quantities are
 * decimals, so fractional amounts are kept exactly.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class PopItem : ModelBase
    {
        public string ItemNo { get; set; }

        public string ItemDescription { get; set; }

        public decimal QuantityOrdered { get; set; }

        public string RecId { get; set; }

        public decimal QuantityCollected { get; set; }

        public decimal QuantityProcessedThisSession { get; set; }

        public decimal QuantityReturned { get; set; }
    }
}
