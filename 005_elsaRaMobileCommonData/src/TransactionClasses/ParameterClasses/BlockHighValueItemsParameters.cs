/*
 * Holds ContNo, ItemNo and LoggedInDepot as three independent settable strings, all null by
 * default.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class BlockHighValueItemsParameters
    {
        public string ContNo { get; set; }
        public string ItemNo { get; set; }
        public string LoggedInDepot { get; set; }
    }
}
