/*
 * Pairs an item number with one barcode value, and both strings start as null.
 */
using elsaRa.Mobile.Common;

namespace elsaRa.Mobile.CommonData.Models
{
    public class Barcode : ModelBase
    {

        public string ItemNo { get; set; }
        public string BarcodeNo { get; set; }
    }
}
