/*
 * The corporate enum numbers None 0 to Average 4, but the office enum has Average 0 and Standard
 * 1. An integer cast between the two therefore changes the meaning.
 */
namespace elsaRa.Mobile.CommonData.Enums
{
    public static class StockValuationMethodEnums
    {
        public enum StockValuationMethodCorporateEnum
        {
            None = 0,
            FIFO = 1,
            LIFO = 2,
            Standard = 3,
            Average = 4,
        }

        public enum StockValuationMethodOfficeEnum
        {
            Average,
            Standard
        }
    }
}
