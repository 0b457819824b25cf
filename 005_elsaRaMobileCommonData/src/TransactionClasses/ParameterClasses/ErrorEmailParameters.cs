/*
 * Holds error details as strings, with depot, mobile version and source, for an error email; unset
 * values stay null.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class ErrorEmailParameters
{
    public string Message { get; set; }
    public string StackTrace { get; set; }
    public string Type { get; set; }
    public string Depot { get; set; }
    public string MobileVersionNumber { get; set; }
    public string Source { get; set; }
}
