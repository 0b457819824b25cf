/*
 * Record-type codes as decimal properties; ContractRecType is 0, which equals an unset decimal.
 */
namespace elsaRa.Mobile.Common.Constants
{
    public static class ContNoteConstants
    {
        public static decimal StockRecType => 4;
        public static decimal WorkshopJobRecType => 6;
        public static decimal ContractRecType => 0;
    }
}
