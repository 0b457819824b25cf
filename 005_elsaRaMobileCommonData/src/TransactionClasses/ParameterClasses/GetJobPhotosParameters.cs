/*
 * Holds only the job number whose photos are requested.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetJobPhotosParameters
{
    public string JobNo { get; set; }
}
