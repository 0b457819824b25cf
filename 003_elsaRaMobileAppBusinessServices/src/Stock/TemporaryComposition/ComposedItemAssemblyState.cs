/*
 * Saved assembly state: the group's details plus the new item number.
 */
using elsaRa.Mobile.CommonData.Models;

namespace elsaRa.Mobile.AppBusinessServices.Stock.TemporaryComposition
{
    public class ComposedItemAssemblyState :
        ComposedSubGroupDetails
    {
        public string NewItemNumber { get; set; }
    }
}
