/*
 * Holds only the test RecId whose photos are requested.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetTestPhotosParameters
{
    public string TestRecId { get; set; }
}
