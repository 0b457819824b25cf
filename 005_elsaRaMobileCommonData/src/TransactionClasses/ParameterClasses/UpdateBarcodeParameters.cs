namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    /// <summary>
    /// Parameters to be converted to a json object for a the update of stockitem barcode
    /// </summary>
    public class UpdateBarcodeParameters
    {
        /// <summary>
        /// The stock item whose barcode is replaced.
        /// </summary>
        public string ItemNumber { get; set; }
        public string Barcode { get; set; }
    }
}
