/*
 * Carries the inputs for one item operation as settable properties; Qty is a double, where the
 * sibling classes use decimal.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class AddDelChgRevItemParameters
    {
        public string ContNo { get; set; }
        public string ItemNo { get; set; }
        public double Qty { get; set; }
        public string SubGroupCiRecId { get; set; }
        public string NewItemRecId { get; set; }
    }
}
