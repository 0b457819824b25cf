/*
 * Price kinds numbered 0 to 4, with SupplierPrices first. The trailing comma adds no member.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public static class StkPrices
    {
        public enum TypeEnum
        {
            SupplierPrices,
            RegionalSales,
            RegionalBuyPrices,
            RegionalGrossPrices,
            AverageCostCalculation,
        }
    }
}
