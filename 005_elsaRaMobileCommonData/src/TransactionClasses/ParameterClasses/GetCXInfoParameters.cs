/*
 * Holds the single depot value for the GetCXInfo lookup.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetCXInfoParameters
{
    public string Depot { get; set; }
}
