/*
 * Holds an off hire request number with language, JrnNo and depot for fetching that request.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetOffHireRequestParameters
{
    public string OHRequestNumber { get; set; }
    public string LanguageId { get; set; }
    public string JrnNo { get; set; }
    public string Depot { get; set; }
}
