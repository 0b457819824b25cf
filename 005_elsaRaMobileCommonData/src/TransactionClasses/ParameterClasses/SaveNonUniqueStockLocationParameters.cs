/*
 * Adds a depot to the inherited item number and location values.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SaveNonUniqueStockLocationParameters : SaveStockLocationParameters
{
    public string Depot { get; set; }
}
