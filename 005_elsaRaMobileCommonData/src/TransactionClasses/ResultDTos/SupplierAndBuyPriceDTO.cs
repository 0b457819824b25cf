/*
 * Pairs a Supplier with its decimal BuyPrice for one lookup result.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ResultDTos
{
    public class SupplierAndBuyPriceDTO
    {
        public string Supplier { get; set; }
        public decimal BuyPrice { get; set; }
    }
}
