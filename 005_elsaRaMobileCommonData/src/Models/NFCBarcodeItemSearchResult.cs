/*
 * Item search row with item number, barcode, description and sub group.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class NFCBarcodeItemSearchResult : ModelBase
    {
        public string ItemNumber { get; set; }
        public string Barcode { get; set; }
        public string ItemDesc { get; set; }
        public string SubGrp { get; set; }
    }
}
