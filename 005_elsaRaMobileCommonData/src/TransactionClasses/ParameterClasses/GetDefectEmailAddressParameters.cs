/*
 * Holds only the depot whose defect email address is requested.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetDefectEmailAddressParameters
{
    public string Depot { get; set; }
}
