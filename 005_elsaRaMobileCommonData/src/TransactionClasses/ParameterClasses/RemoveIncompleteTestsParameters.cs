/*
 * Holds the test code and item number whose incomplete tests are removed.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class RemoveIncompleteTestsParameters
{
    public string TestCode { get; set; }
    public string ItemNo { get; set; }
}
