/*
 * Holds a text search and a flag that limits results to customer equipment.
 */
namespace elsaRa.Mobile.CommonData.TransactionClasses.ParameterClasses;

public class FindSubGroupParameters
{
    public string TextSearch { get; set; }
    public bool CustomerEquipmentOnly { get; set; }
}
