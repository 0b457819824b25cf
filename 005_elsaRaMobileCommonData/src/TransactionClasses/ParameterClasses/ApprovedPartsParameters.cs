/*
 * Wraps a single StockItemNo so it can travel as one parameter object.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class ApprovedPartsParameters
    {
        public string StockItemNo { get; set; }
    }
}
