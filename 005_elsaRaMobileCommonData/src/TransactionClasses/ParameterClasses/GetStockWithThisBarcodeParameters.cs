/*
 * Holds the single barcode whose matching stock is requested.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class GetStockWithThisBarcodeParameters
{
    public string Barcode { get; set; }
}
