/*
 * Holds item, depot and language for an off hire customer search, with a depot filter flag and a
 * serialized config string.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class SearchForOffHireItemsCustomersParameters
{
    public string ItemNumber { get; set; }
    public string Depot { get; set; }
    public bool FilterOffHireItemsByDepot { get; set; }
    public string SerializedConfig { get; set; }
    public string LanguageID { get; set; }
}
