/*
 * Pairs an ItemNo with a TestCode as one parameter object.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CheckForIncompleteTestParameters
    {
        public string ItemNo { get; set; }
        public string TestCode { get; set; }
    }
}
