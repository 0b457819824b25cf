/*
 * Holds the item number and test code that identify incomplete tests.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetIncompleteTestsParameters
{
    public string ItemNo { get; set; }
    public string TestCode { get; set; }
}
