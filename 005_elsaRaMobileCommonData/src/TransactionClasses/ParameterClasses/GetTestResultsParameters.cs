/*
 * Carries a single CertNo value for a test results request.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses
{
    public class GetTestResultsParameters
    {
        public string CertNo { get; set; }
    }
}
