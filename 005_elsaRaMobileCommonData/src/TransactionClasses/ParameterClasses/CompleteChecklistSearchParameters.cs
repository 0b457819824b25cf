/*
 * Pairs CONTNO and PODNO as the two search inputs.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class CompleteChecklistSearchParameters
    {
        public string CONTNO { get; set; }
        public string PODNO { get; set; }
    }
}
