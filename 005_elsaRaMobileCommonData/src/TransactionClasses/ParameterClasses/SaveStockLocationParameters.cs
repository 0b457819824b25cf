/*
 * Base pair of item number and location that the stock location save types extend.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SaveStockLocationParameters
{
    public string ItemNo { get; set; }
    public string Location { get; set; }
}
