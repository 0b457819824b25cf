/*
 * An item number and description plus a settable flag that marks the item for disassembly.
 */
namespace elsaRa.Mobile.CommonData.Models
{
    public class ComposedItem
    {
        public string ItemNumber { get; set; }

        public string Description { get; set; }

        public bool SelectedForDisassembly { get; set; }
    }
}
