/*
 * Holds item number, group code and username for a WOP history request.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetWOPHistoryParameters
{
    public string Itemno { get; set; }
    public string GrpCode { get; set; }
    public string Username { get; set; }
}
