/*
 * Holds the last unique item contract number and an item number.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetScanErrorLogLogicParameters
{
    public string LastUniqueItemContNo { get; set; }
    public string ItemNo { get; set; }
}
