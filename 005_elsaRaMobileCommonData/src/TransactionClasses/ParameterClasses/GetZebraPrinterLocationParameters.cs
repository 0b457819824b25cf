/*
 * Holds only the depot whose printer location is requested.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetZebraPrinterLocationParameters
{
    public string Depot { get; set; }
}
