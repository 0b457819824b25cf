/*
 * Holds the bin code, item number, current depot and username for saving an item's bin location.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SaveBinLocationParameters
{
    public string BinCode { get; set; }
    public string ItemNo { get; set; }
    public string CurrentDepot { get; set; }
    public string Username { get; set; }
}
