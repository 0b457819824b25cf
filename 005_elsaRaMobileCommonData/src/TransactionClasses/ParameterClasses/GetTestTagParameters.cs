/*
 * Holds a mobile RecId and a depot for a test tag lookup.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetTestTagParameters
{
    public string MobileRecId { get; set; }
    public string Depot { get; set; }
}
