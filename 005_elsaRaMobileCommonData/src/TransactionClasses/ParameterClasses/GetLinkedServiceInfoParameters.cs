/*
 * Holds an optional test code and item number, both nullable.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetLinkedServiceInfoParameters
{
    public string? TestCode { get; set; }
    public string? ItemNumber { get; set; }
}
