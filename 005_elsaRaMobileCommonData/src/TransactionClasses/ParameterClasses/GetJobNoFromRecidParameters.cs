/*
 * Holds a single Recid from which a job number is looked up.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetJobNoFromRecidParameters
{
    public string Recid { get; set; }
}
