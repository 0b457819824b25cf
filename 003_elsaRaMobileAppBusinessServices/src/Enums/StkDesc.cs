/*
 * Selects one of three stock descriptions; numbered from 1, with no member for 0.
 */
namespace elsaRa.Mobile.AppBusinessServices.Enums
{
    public enum StkDesc
    {
        StockDesc1 = 1,
        StockDesc2 = 2,
        StockDesc3 = 3
    }
}
