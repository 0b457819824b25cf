/*
 * Adds a location separator to the values for saving a non-unique stock location.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SaveNewNonUniqueStockLocationParameters : SaveNonUniqueStockLocationParameters
{
    public string LocationSeparator { get; set; }
}
