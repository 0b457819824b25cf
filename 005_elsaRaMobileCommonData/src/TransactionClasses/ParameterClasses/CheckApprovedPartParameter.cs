/*
 * Pairs JobParentItemNo with JobPartItemNo so both travel as one parameter object.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CheckApprovedPartParameter
    {
        public string JobParentItemNo { get; set; }
        public string JobPartItemNo { get; set; }
    }
}
